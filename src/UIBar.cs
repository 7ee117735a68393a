/*
 * Picks the bar sprite named after PaintTracker's player count, so three players select UIbar_3UP.
 */
using UnityEngine;

public class UIBar : MonoBehaviour
{
    tk2dSprite m_BarSprite;

	// Use this for initialization
	void Start ()
	{
        m_BarSprite = GetComponent<tk2dSprite>();
        int playerCount = PaintTracker.Instance.GetPlayerCount();
        string sprite = "UIbar_" + playerCount + "UP";
        m_BarSprite.SetSprite(sprite);
	}

    void Update()
    {
    }
}
