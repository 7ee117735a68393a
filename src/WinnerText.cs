/*
 * Hides the child win sprite at start; SetWinner then shows the sprite named after the winner's
 * player value plus "_wins" and punches its scale.
 */
using UnityEngine;

public class WinnerText : MonoBehaviour
{
    tk2dSprite m_WinSprite;

	// Use this for initialization
	void Start ()
	{
        m_WinSprite = GetComponentInChildren<tk2dSprite>();
        m_WinSprite.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
	}

    public void SetWinner(TilePainter painter)
    {
        m_WinSprite.spriteId = m_WinSprite.GetSpriteIdByName(painter.GetComponent<PlayerController>().m_Player.ToString() + "_wins");
        m_WinSprite.gameObject.SetActive(true);
        iTween.PunchScale(m_WinSprite.gameObject, new Vector3(0.5f, 0.5f, 0.0f), 5.0f);
        
    }
}
