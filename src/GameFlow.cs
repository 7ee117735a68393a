/*
 * Runs one round. It spawns a player prefab for each joined Player, waits for TimeLimit to run
 * out, then names the PaintTracker leader as the round winner and records the win in Roundmanager.
 * After that it eases the game into slow motion while the camera follows and zooms on the winner.
 * When a timer counted in real time expires, it loads either the Results scene or the next game
 * level. Unjoined players keep a null entry, so GetPainter finds a key for every Player.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFlow : MonoBehaviour {

    public float m_Slowdown = 0.3f;
    public float m_SlowdownLerpScale = 1f;

    public float m_CameraLerpScale = 1f;
    public float m_CameraZoom = 2f;
    public float m_CameraZoomLerpScale = 1f;
    
    public float m_EndGameTimer = 5f;

    public int m_MaxRounds = 3;

    bool m_Winner = false;
    TilePainter m_Painter;

    Dictionary<Player, TilePainter> m_AllPlayers = new Dictionary<Player, TilePainter>();

    tk2dCamera m_Camera;
    WinnerText m_WinnerText;
    UIBar m_UIBar;

    public TilePainter GetPainter(Player index)
    {
        return m_AllPlayers[index];
    }

	// Use this for initialization
    void OnEnable()
    {
        m_Camera = FindObjectOfType<tk2dCamera>();
        m_WinnerText = FindObjectOfType<WinnerText>();
        m_UIBar = FindObjectOfType<UIBar>();
             
        // Restores normal speed, since the previous round ended in slow motion.
        Time.timeScale = 1f;

        foreach (Player p in System.Enum.GetValues(typeof(Player)))
        {
            if (ControllerManager.Instance.HasPlayerJoined(p))
            {
                // The prefab is looked up in Resources by the Player's name with the prefix
                // Player.
                string resource = "Player" + p.ToString();

                UnityEngine.Object prefab = Resources.Load(resource, typeof(GameObject));

                GameObject player = Instantiate(prefab) as GameObject;

                player.name = p.ToString();

                m_AllPlayers[p] = player.GetComponent<TilePainter>();            
            }
            else
            {
                m_AllPlayers[p] = null;
            }
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (!m_Winner)
        {
            if (TimeLimit.Instance.GetRemainingTime() <= 0)
            {
                // Set first so this block runs only once per round.
                m_Winner = true;
                
                m_Painter = PaintTracker.Instance.GetCurrentLeader();
                
                m_WinnerText.SetWinner(m_Painter);

                m_UIBar.transform.parent.gameObject.SetActive(false);

                Roundmanager.Instance.WonRound(m_Painter.GetComponent<PlayerController>().m_Player);
            }
        }
        else
        {
            Time.timeScale = iTween.FloatUpdate(Time.timeScale, m_Slowdown, m_SlowdownLerpScale);

            Vector3 pos = m_Painter.transform.position;
            // Keeps the camera's own depth so that only x and y follow the winner.
            pos = new Vector3(pos.x, pos.y, m_Camera.transform.position.z);

            iTween.MoveUpdate(m_Camera.gameObject, pos, m_CameraLerpScale);
            
            m_Camera.ZoomFactor = iTween.FloatUpdate(m_Camera.ZoomFactor, m_CameraZoom, m_CameraZoomLerpScale);

            // Dividing by timeScale undoes the slowdown, so the timer counts roughly real seconds:
            // at timeScale 0.5, a 0.01 delta removes 0.02.
            m_EndGameTimer -= Time.deltaTime / Time.timeScale;

            if (m_EndGameTimer < 0)
            {
                Player winner = Roundmanager.Instance.GetWinner();

                int wonRounds = Roundmanager.Instance.GetWonRounds(winner);

                // Compares the overall round leader's total with the limit, so with m_MaxRounds 3
                // the match ends once any player reaches 3 wins.
                if(wonRounds >= m_MaxRounds)
                {
                    Application.LoadLevel("Results");
                }
                else
                {
                    int currentGameLevel = Application.loadedLevel - 1;
                    int firstGameLevel = 1;
                    int noOfGameLevels = Application.levelCount - 2;

                    // Cycles through the levels between the first and last build scenes. With 5
                    // scenes there are 3 game levels. From level 3, currentGameLevel is 2, so (3 %
                    // 3) + 1 loads level 1; from level 1 it loads level 2.
                    int levelToLoad = ((currentGameLevel + 1) % noOfGameLevels) + firstGameLevel;
                    
                    Application.LoadLevel(levelToLoad);
                }
            }
        }
	}
}
