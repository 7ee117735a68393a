/*
 * Shows the match winner: on start it asks Roundmanager for the winning Player, then sets its own
 * sprite and the WinnerText child's sprite to match.
 */
using UnityEngine;

public class ChampionSprite : MonoBehaviour {

    tk2dSprite m_WinSprite;
    tk2dSprite m_WinText;
    // Use this for initialization
    void Start ()
    {
        m_WinSprite = GetComponent<tk2dSprite>();
        m_WinText = transform.FindChild( "WinnerText" ).GetComponent<tk2dSprite>();

        Player winner = Roundmanager.Instance.GetWinner();
        // Each colour maps to a lowercase sprite name; a value outside these four cases leaves the
        // sprite unchanged.
        switch ( winner )
        {
            case Player.Blue:
            {
                m_WinSprite.SetSprite( "blue" );
            }
            break;
            case Player.Green:
            {
                m_WinSprite.SetSprite( "green" );
            }
            break;
            case Player.Red:
            {
                m_WinSprite.SetSprite( "red" );
            }
            break;
            case Player.Yellow:
            {
                m_WinSprite.SetSprite( "yellow" );
            }
            break;
        }

        // The text sprite name comes from the enum name, so Player.Red gives "Red_wins".
        m_WinText.SetSprite( winner.ToString() + "_wins" );
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
