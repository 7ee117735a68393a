/*
 * Holds the results screen for at least m_MinShowTime seconds, then returns to scene 0 when any
 * connected pad presses A.
 */
using System;
using UnityEngine;
using XInputDotNetPure;

public class ResultsScreenFlow : MonoBehaviour
{
    public float m_MinShowTime = 2f;

	// Use this for initialization
	void Start ()
    {
        // Clears the slow motion left over from the last round so the timer below runs at normal
        // speed.
        Time.timeScale = 1f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_MinShowTime -= Time.deltaTime;

        if (m_MinShowTime <= 0f)
        {
            foreach (PlayerIndex i in System.Enum.GetValues(typeof(PlayerIndex)))
            {
                GamePadState ps = GamePad.GetState(i);

                if (ps.IsConnected)
                {
                    if (ps.Buttons.A == ButtonState.Pressed)
                    {
                        Application.LoadLevel(0);
                    }
                }
            }
        }
	}
}
