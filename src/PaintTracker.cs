/*
 * Tracks which tiles each painter currently owns and answers score queries from those lists. Tiles
 * report ownership changes through TilePainted, which moves the tile from the old owner's list to
 * the new one and credits the new owner's Player in Roundmanager. Counts, percentages and the
 * current leader are all derived from the lists, and the set of painters and tiles is fixed when
 * Instance is first read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaintTracker : MonoBehaviour
{
    private static PaintTracker instance;

    TilePainter[] m_Painters;
    ColourTile[] m_AllTiles;

    /// <summary>
    /// Holds one list per painter gathered in Instance; TilePainted or GetTileCount with any other
    /// painter throws KeyNotFoundException.
    /// </summary>
    Dictionary<TilePainter, List<ColourTile>> m_PlayerScores = new Dictionary<TilePainter, List<ColourTile>>();

    public static PaintTracker Instance
    {
        get
        {           
            if (instance == null)
            {
               instance = (PaintTracker) FindObjectOfType(typeof(PaintTracker));
                
                if (instance == null)
                {
                  GameObject gameObject = new GameObject();
                  instance = gameObject.AddComponent<PaintTracker>();
                  gameObject.name = "(singleton) " + typeof(PaintTracker).ToString();
                }

                // Painters and tiles are gathered on first access, whether the PaintTracker was
                // found in the scene or made here. Players spawned later are not picked up.
                instance.m_Painters = FindObjectsOfType<TilePainter>();
                instance.m_AllTiles = FindObjectsOfType<ColourTile>();

                foreach(TilePainter p in instance.m_Painters)
                {
                    instance.m_PlayerScores[p] = new List<ColourTile>();
                }
            }
            
            return instance;
        }
    }

	// Use this for initialization
	void Start ()
    {
	
	}

    public void TilePainted(ColourTile tile, TilePainter oldOwner, TilePainter newOwner)
    {
        // A null old owner means the tile was unpainted, and a null new owner only removes the
        // tile.
        if(oldOwner != null)
            m_PlayerScores[oldOwner].Remove(tile);

        if (newOwner != null)
        {
            m_PlayerScores[newOwner].Add(tile); 
            // Counts every paint event, so repainting a tile lost earlier still adds to the match
            // tally.
            Roundmanager.Instance.TileColoured(newOwner.GetComponent<PlayerController>().m_Player);
       }
    }

    public int GetTileCount(TilePainter painter)
    {
        return m_PlayerScores[painter].Count;
    }

    public int GetPlayerCount()
    {
        return m_Painters.Length;
    }

    public int GetPercentage(TilePainter painter)
    {
        // Integer division truncates, so 37 of 400 tiles gives 3700 / 400 = 9 percent.
        return (GetTileCount(painter) * 100) / m_AllTiles.Length;
    }

    public TilePainter GetCurrentLeader()
    {
        // Starting below zero makes the first painter the leader even with zero tiles. Ties keep
        // the earlier painter in array order, and an empty array yields null.
        int leaderCount = -1;
        TilePainter leader = null;

        foreach(TilePainter p in m_Painters)
        {
            int count = GetTileCount(p);
            if(count > leaderCount)
            {
                leaderCount = count;
                leader = p;
            }
        }

        return leader;
    }

    public bool IsLeader(TilePainter painter)
    {
        // Recomputes the leader on every call.
        return GetCurrentLeader() == painter;
    }
}
