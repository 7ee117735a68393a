/*
 * Shows one player's painted percentage and punches the panel when that player takes the lead with
 * 10 percent or more.
 */
using UnityEngine;

public class PlayerScore : MonoBehaviour
{
    public Player m_Player;

    public TilePainter m_Painter;

    int m_Score;

    bool m_IsLeader;

    tk2dTextMesh m_ScoreText;
    tk2dCamera m_Camera;
    GameFlow m_GameFlow;

	// Use this for initialization
	void Start()
    {
        m_GameFlow = FindObjectOfType<GameFlow>();

        // A painter set in the inspector takes priority; otherwise GameFlow's spawned painter is
        // used. Deactivating the panel for an unjoined Player also stops Update, which needs
        // m_Painter.
        if(m_Painter == null)
        {
            m_Painter = m_GameFlow.GetPainter(m_Player);
        }

        if(m_Painter == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            m_ScoreText = GetComponentInChildren<tk2dTextMesh>(); 
            m_Camera = FindObjectOfType<tk2dCamera>();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        int newScore = PaintTracker.Instance.GetPercentage(m_Painter);

        bool prevLeader = m_IsLeader;
        m_IsLeader = PaintTracker.Instance.IsLeader(m_Painter);

        // Fires only on the frame the player becomes leader, not while the player stays leader.
        if(newScore >= 10 && !prevLeader && m_IsLeader)
        {
            PunchUI();
        }

        m_Score = newScore;

        m_ScoreText.text = m_Score.ToString() + "%";        
    }

    void PunchUI()
    {
        iTween.PunchScale(gameObject,
           new Vector3(1f, 1f, 0), 1f);

        iTween.PunchRotation(gameObject,
            new Vector3(0, 0, 20), 1f);
    }

    void PunchCamera()
    {   
    }
}
