/*
 * Plays a sprite-animated countdown once at scene start, with a punch effect and a sound on each
 * frame change, and deactivates its object when the animation stops. Other components call
 * IsCountingDown to hold play until the frame named paint appears.
 */
using UnityEngine;

public class CountDown : MonoBehaviour
{
    public AudioSource m_Count;
    public AudioSource m_Go;
    
    private tk2dSpriteAnimator m_Animator;
    private tk2dSprite m_Sprite;
    /// <summary>
    /// Stays at -1 until Start copies the real sprite id; Update compares against it to detect
    /// frame changes.
    /// </summary>
    private int m_CurrentSpriteId = -1;

    private static CountDown instance;

    public static CountDown Instance
    {
        get
        {           
            if (instance == null)
            {
               instance = (CountDown) FindObjectOfType(typeof(CountDown));
                
                if (instance == null)
                {
                  GameObject gameObject = new GameObject();
                  instance = gameObject.AddComponent<CountDown>();
                  gameObject.name = "(singleton) " + typeof(CountDown).ToString();
                }
            }
            
            return instance;
        }
    }

    // Use this for initialization
    void Start ()
    {
        m_Animator = GetComponent<tk2dSpriteAnimator>();
        m_Sprite = GetComponent<tk2dSprite>();
        // Seeding with the first frame stops Update from treating it as a change and playing a
        // second sound.
        m_CurrentSpriteId = m_Sprite.spriteId;

        m_Animator.Play();

        Punch();

        m_Count.Play();
	}
	
	// Update is called once per frame
	void Update ()
    {
        int oldSpriteId = m_CurrentSpriteId;
        m_CurrentSpriteId = m_Sprite.spriteId;
        
        if (oldSpriteId != m_CurrentSpriteId)
        {
            Punch();

            // The paint frame gets the go sound, and every other new frame gets the count sound.
            if (m_Sprite.GetSpriteIdByName("paint") == m_CurrentSpriteId)
            {
                m_Go.Play();
            }
            else
            {
                m_Count.Play();
            }
        }

        if (!m_Animator.Playing)
        {
            // Once the object is inactive Update stops, and IsCountingDown returns false because
            // Playing is false.
            gameObject.SetActive(false);
        }
	}

    private void Punch()
    {
        float intensity = 0.5f;
        iTween.PunchScale(gameObject,
            new Vector3(intensity, intensity, 0), 0.6f);
    }

    public bool IsCountingDown()
    {
        // Turns false as soon as the paint frame shows, even while the animation still plays, so
        // gameplay unlocks on that frame.
        return m_Animator.Playing && !(m_Sprite.GetSpriteIdByName("paint") == m_CurrentSpriteId);
    }
}
