/*
 * Plays footstep sounds while the body moves fast enough. It alternates between two audio sources
 * found by clip name and spaces the steps with a small random jitter.
 */
using UnityEngine;

public class MoveSound : MonoBehaviour
{
    public float m_VelocityThreshold = 1f;
    public float m_TimeBetweenSteps = 0.5f;
    public float m_StepDeviation = 0.1f;

    AudioSource m_WalkSound;
    AudioSource m_WalkSoundTwo;
    AudioSource m_LastWalkSound;

    float m_TimeToNextStep = 0f;


	// Use this for initialization
    void Start()
    {
        AudioSource[] sources = GetComponents<AudioSource>();

        foreach(AudioSource source in sources)
        {
            // Only sources whose clip is named step or step2 are chosen; any others on the object
            // are ignored.
            if(source.clip.name == "step")
            {
                m_WalkSound = source;
            }
            else if(source.clip.name == "step2")
            {
                m_WalkSoundTwo = source;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_TimeToNextStep -= Time.deltaTime;

	    // Only the first source's playing state gates a step, and nothing plays unless a step
	    // source was found.
	    if(m_WalkSound && !m_WalkSound.isPlaying && m_TimeToNextStep <= 0f)
        {
            // The squared comparison avoids a square root, so a threshold of 1 requires a speed of
            // at least 1.
            if(rigidbody.velocity.sqrMagnitude >= m_VelocityThreshold * m_VelocityThreshold)
            {
                AudioSource soundToPlay;

                // Starts with the first sound, because the last sound is null at first, and then
                // alternates.
                if (m_LastWalkSound == m_WalkSound)
                {
                    soundToPlay = m_WalkSoundTwo;
                }
                else
                {
                    soundToPlay = m_WalkSound;
                }

                soundToPlay.Play();

                m_LastWalkSound = soundToPlay;

                // With 0.5 s spacing and 0.1 deviation, the next step waits between 0.45 and 0.55
                // s.
                m_TimeToNextStep = m_TimeBetweenSteps + Random.Range(-m_StepDeviation, m_StepDeviation) * m_TimeBetweenSteps;
            }
        }
	}
}
