/*
 * Counts the time limit down every frame once CountDown is no longer counting down, and shows its
 * whole seconds on the text mesh. Under the warning value the text takes the warning colour and,
 * at each whole second crossed, punches its scale and plays the attached audio.
 */
using UnityEngine;
public class TimeLimit : MonoBehaviour
{

    public Color m_CountdownColor;
    public Color m_WarningColor;
    private tk2dTextMesh m_TextMesh;
    static private TimeLimit instance;
    public float m_TimeLimit = 30.0f; //User-facing value for time limit
    public float m_WarningLimit = 10.0f; // Warning value
    
    public static TimeLimit Instance
    {
        get
        {
            if (instance == null)
            {
                // If the scene holds no TimeLimit, a new named GameObject is made to carry one.
                instance = (TimeLimit)FindObjectOfType(typeof(TimeLimit));
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    instance = go.AddComponent<TimeLimit>();
                    go.name = "(singleton) " + typeof(TimeLimit).ToString();
                }
            }
            return instance;
        }
    }

    void Start()
    {
        m_TextMesh = GetComponent<tk2dTextMesh>();
    }

	// Update is called once per frame
	void Update ()
	{       
        if (!CountDown.Instance.IsCountingDown())
        {
            float previousTime = m_TimeLimit;
            m_TimeLimit -= Time.deltaTime;
            GetComponent<tk2dTextMesh>().color = m_CountdownColor;
            //Flash to tell people there's only a little time left
            if (m_TimeLimit < m_WarningLimit)
            {
                UpdateWarning(previousTime);
                GetComponent<tk2dTextMesh>().color = m_WarningColor;
            }
        }

        if (m_TextMesh)
        {
            // The cast drops the fraction, so 9.7 seconds shows as 9.
            int timeToShow = (int)m_TimeLimit;
            m_TextMesh.text = timeToShow.ToString();
        }
	}

    void UpdateWarning(float previousTime)
    {
        
        float interval = 1.0f; // Time between beeps
        float timeChange = m_TimeLimit % interval; //e.g. at 9.9s, timeChange = .9
        float previousTimeChange = previousTime % interval; //e.g. if previous time was 10f, change was 0
        
        // Fractions barely move within a second but wrap at a whole second: going from 10.02 to
        // 9.98 gives .02 and .98, a gap of .96, which is over half the interval, so one beep
        // fires.
        if (Mathf.Abs(timeChange - previousTimeChange) > interval / 2)
        {
            float punchScale = 0.5f;
            iTween.PunchScale(gameObject, new Vector3(punchScale, punchScale, 0), interval / 2);
            GetComponent<AudioSource>().Play();
        }
    }

    public float GetRemainingTime()
    {
        return m_TimeLimit;
    }
}
