/*
 * Grows this painter's halo light back to its starting radius while it leads with at least 10
 * percent of the tiles, and shrinks it toward zero otherwise. During the countdown the light is
 * left untouched.
 */
using UnityEngine;

public class TilePainter : MonoBehaviour
{
    private Light2D m_HaloLight;
    private float m_LightRadius;

    public string m_ReplacementSpriteName = "red_floor";

    private float m_LightSpeed = 5f;

	// Use this for initialization
	void Start ()
    {
        m_HaloLight = GetComponentInChildren<Light2D>();
        // The starting radius in the scene is the size restored while leading.
        m_LightRadius = m_HaloLight.LightRadius;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The light keeps its initial radius until the countdown finishes.
        if (!CountDown.Instance.IsCountingDown())
        {
            if (PaintTracker.Instance.IsLeader(this) && PaintTracker.Instance.GetPercentage(this) >= 10)
            {
                m_HaloLight.LightRadius = iTween.FloatUpdate(m_HaloLight.LightRadius, m_LightRadius, m_LightSpeed);
            }
            else
            {
                m_HaloLight.LightRadius = iTween.FloatUpdate(m_HaloLight.LightRadius, 0f, m_LightSpeed);
            }
        }
	}
}
