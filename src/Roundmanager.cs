/*
 * Keeps per-Player tallies of rounds won and tiles coloured across scene loads for the whole
 * match. GameFlow records round wins, PaintTracker records each paint event, and the results and
 * round displays read the tallies back. A player with no entry counts as zero. LevelStarter calls
 * Reset before the first level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Roundmanager : MonoBehaviour
{
    private static Roundmanager instance;
    
    Dictionary<Player, int> m_RoundCounts = new Dictionary<Player, int>();
    Dictionary<Player, int> m_TileCounts  = new Dictionary<Player, int>();

    public static Roundmanager Instance
    {
        get
        {           
            if (instance == null)
            {
               instance = (Roundmanager) FindObjectOfType(typeof(Roundmanager));
                
                if (instance == null)
                {
                  GameObject gameObject = new GameObject();
                  instance = gameObject.AddComponent<Roundmanager>();
                  gameObject.name = "(singleton) " + typeof(Roundmanager).ToString();

                  // Only an object created here survives scene changes, which keeps the tallies
                  // between levels.
                  DontDestroyOnLoad(gameObject);
                }
            }
            
            return instance;
        }     
    }

    public int GetWonRounds(Player player)
    {
        if (m_RoundCounts.ContainsKey(player))
        {
            return m_RoundCounts[player];
        }
        else
        {
            return 0;
        }
    }

    public void WonRound(Player player)
    {
        if (m_RoundCounts.ContainsKey(player))
        {
            m_RoundCounts[player]++;
        }
        else
        {
            m_RoundCounts[player] = 1;
        }
    }

    public int GetTilesColoured(Player player)
    {
        if (m_TileCounts.ContainsKey(player))
        {
            return m_TileCounts[player];
        }
        else
        {
            return 0;
        }
    }

    public void TileColoured(Player player)
    {
        if (m_TileCounts.ContainsKey(player))
        {
            m_TileCounts[player]++;
        }
        else
        {
            m_TileCounts[player] = 1;
        }
    }

    public Player GetWinner()
    {
        int maxCount = -1;
        // This default is returned when no rounds are recorded. Only a strictly greater count
        // replaces the current pick, so in a tie the first pair in dictionary enumeration wins.
        Player maxPlayer = Player.Blue;

        foreach(KeyValuePair<Player, int> pair in m_RoundCounts)
        {
            if(pair.Value > maxCount)
            {
                maxCount = pair.Value;
                maxPlayer = pair.Key;
            }
        }

        return maxPlayer;
    }

    public void Reset()
    {
        m_RoundCounts.Clear();
        m_TileCounts.Clear();
    }
}
