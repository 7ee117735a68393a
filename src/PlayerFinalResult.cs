/*
 * Fills one player's results panel with rounds won and tiles coloured, both read from
 * Roundmanager, then hides the panel if that Player never joined.
 */
using UnityEngine;

public class PlayerFinalResult : MonoBehaviour
{
    public Player m_PlayerIndex;

    tk2dTextMesh m_Rounds;
    tk2dTextMesh m_Tiles;

	// Use this for initialization
	void Start ()
    {
        // Gather data
        tk2dTextMesh[] texts = GetComponentsInChildren<tk2dTextMesh>();

        // Child text meshes are matched by object name, and both a Rounds and a Tiles child must
        // exist for the assignments below.
        foreach(tk2dTextMesh text in texts)
        {
            if(text.name == "Rounds")
            {
                m_Rounds = text;
            }
            else if(text.name == "Tiles")
            {
                m_Tiles = text;
            }
        }

        int wonRounds = Roundmanager.Instance.GetWonRounds(m_PlayerIndex);
        m_Rounds.text = wonRounds.ToString();

        int tilesColoured = Roundmanager.Instance.GetTilesColoured(m_PlayerIndex);
        m_Tiles.text = tilesColoured.ToString();

        // The text is filled before this check, so a hidden panel still has its values set.
        if (!ControllerManager.Instance.HasPlayerJoined(m_PlayerIndex))
        {
            gameObject.SetActive(false);
        }
	}

    void Update()
    {

    }
}
