/*
 * Shows on the selection screen whether one Player has joined. It detects join and leave changes
 * from ControllerManager, punches and plays a sound on join, and eases the sprite's alpha between
 * dim and full. Only the pad icon for the pad that player holds is lit.
 */
using System.Xml.Serialization;
using UnityEngine;

public class PlayerJoinedUIComponent : MonoBehaviour
{
    public Player Player;

    AudioSource m_SelectSound;

    public tk2dSprite Pad1;
    public tk2dSprite Pad2;
    public tk2dSprite Pad3;
    public tk2dSprite Pad4;

	/// <summary>
	/// Holds last frame's join state; Show and Hide run only when the current state differs from
	/// it.
	/// </summary>
	bool m_wasPlayerJoined;

    float m_targetAlpha;
    float m_alpha;

	// Use this for initialization
	void Start ()
	{
		m_wasPlayerJoined = false;

        m_targetAlpha = 0.2f;
        m_alpha = 0.2f;

        m_SelectSound = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		// simple state machine (editor hot loading does not play well with delegates I think)
		bool isPlayerJoined = ControllerManager.Instance.HasPlayerJoined(Player);

		if (isPlayerJoined)
		{
			if (!m_wasPlayerJoined)
			{
				Show();
			}
		}
		else
		{
			if (m_wasPlayerJoined)
			{
				Hide();
			}
		}

		m_wasPlayerJoined = isPlayerJoined;

        // Moves 20 percent of the remaining gap each frame: from 0.2 toward 1 it goes to 0.36,
        // then about 0.49.
        m_alpha += (m_targetAlpha - m_alpha) * 0.2f;

        Color c = GetComponent<tk2dSprite>().color;
        GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, m_alpha);

        tk2dSprite[] pads = new tk2dSprite[]{ Pad1, Pad2, Pad3, Pad4 };

        for (int pad = 0; pad != pads.Length; pad++)
        {
            // Pad icons are in PlayerIndex order, so the cast matches icon position. The join
            // check comes first, so GetPlayerIndex is never called for an unjoined player.
            if (isPlayerJoined && (int)ControllerManager.Instance.GetPlayerIndex(Player) == pad)
            {
                pads[pad].color = new Color(pads[pad].color.r, pads[pad].color.g, pads[pad].color.b, m_alpha);
            }
            else
            {
                pads[pad].color = new Color(pads[pad].color.r, pads[pad].color.g, pads[pad].color.b, 0);
            }
        }
	}

	void Show()
	{
        float intensity = 0.25f;
        iTween.PunchScale(gameObject,
            new Vector3(intensity, intensity, 0), 0.5f);

        m_targetAlpha = 1f;

        // The sound is not restarted if it is still playing from a quick rejoin.
        if (m_SelectSound && !m_SelectSound.isPlaying)
        {
            m_SelectSound.Play();
        }
	}

	void Hide()
	{
        m_targetAlpha = 0.2f;
	}
}
