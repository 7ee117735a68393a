/*
 * Starts the match from the join screen once enough players have held a pad for CountdownSeconds
 * in a row, showing the remaining whole seconds meanwhile.
 */
using UnityEngine;

public class LevelStarter : MonoBehaviour
{
    public int MinimumPlayerCount;
    public float CountdownSeconds;

    public tk2dTextMesh CountdownText;

    private float secondsSinceSufficientPlayers = 0f;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        if (ControllerManager.Instance.CountPlayersReserved >= MinimumPlayerCount)
        {
            secondsSinceSufficientPlayers += Time.deltaTime;

            // Rounded up, so with 3 seconds and 0.4 elapsed the display shows 3, and it never
            // shows 0 before the level loads.
            int t = Mathf.CeilToInt(CountdownSeconds - secondsSinceSufficientPlayers);

            CountdownText.text = "STARTING IN: " + t.ToString();

            if (secondsSinceSufficientPlayers >= CountdownSeconds)
            {
                CountdownText.text = "STARTING";

                // Clears the tallies from any previous match before the first game level loads.
                Roundmanager.Instance.Reset();

                Application.LoadLevel(1);
            }
        }
        else
        {
            // Any drop below the minimum restarts the full countdown.
            secondsSinceSufficientPlayers = 0f;
            CountdownText.text = string.Empty;
        }
	}
}
