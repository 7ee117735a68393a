/*
 * A tile that takes the sprite of any TilePainter entering its trigger and reports old and new
 * owner to PaintTracker.
 */
using UnityEngine;

public class ColourTile : MonoBehaviour
{
    tk2dSprite m_Sprite;
    TilePainter m_CurrentPainter;
    // Use this for initialization
    void Start ()
    {
        m_Sprite = GetComponent<tk2dSprite>();
    }

    void OnTriggerEnter( Collider other )
    { 
        TilePainter painter = other.GetComponent<TilePainter>();
        if ( painter != null )
        {
            // Null before the first paint; a painter re-entering is passed as both previous and
            // current.
            TilePainter prev = m_CurrentPainter;
            m_CurrentPainter = painter;

            m_Sprite.SetSprite( m_CurrentPainter.m_ReplacementSpriteName );

            PaintTracker.Instance.TilePainted( this, prev, m_CurrentPainter );
        }
    }

    public TilePainter GetOwner()
    {
        return m_CurrentPainter;
    }
}
