/*
 * Drives one player's avatar from the XInput pad mapped to its Player. The left stick moves the
 * rigidbody with capped acceleration, the right stick aims, and holding an aim long enough fires a
 * bullet with knockback. Input is handled in FixedUpdate and frozen while CountDown is still
 * counting. Update drives pad rumble from PaintTracker leadership and scales it down during slow
 * motion. OnStun limits speed for RecoverySeconds. ReservePlayerIndex instead claims the first
 * free connected pad through a table shared by every instance.
 */
using UnityEngine;
using System;
using System.Linq;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Static, so reservations are shared by all players, with one flag per pad slot.
    /// </summary>
    private static bool[] isPlayerIndexReserved = new bool[] { false, false, false, false };

    private GameObject Bullet;

    private tk2dSpriteAnimator Anim;

    private XInputDotNetPure.GamePadState state;
    private XInputDotNetPure.GamePadState prevState;
    private XInputDotNetPure.PlayerIndex playerIndex;
    /// <summary>
    /// Starts true, so the index taken from ControllerManager in Start is used and
    /// ReservePlayerIndex is not called.
    /// </summary>
    private bool playerIndexSet = true;

    private TilePainter m_Painter;
    
    public Player m_Player;

    public float LThumbstickDeadZone;
    public float RThumbstickDeadZone;

    public float Acceleration;
    public float Deceleration;
    public float MaximumSpeed;
    public float MaximumSpeedAiming;
    public float MaximumSpeedStunned;

    public float AimSeconds;
    public float ReloadSeconds;
    public float Knockback;

    public float RecoverySeconds;

    float secondsSinceLastShot = 0f;
    float secondsSinceAimStart = 0f;
    float secondsSinceLastStun = 0f;

    float secondsSinceLeader = 0f;

	// Use this for initialization
	void Start ()
    {
        Bullet = (GameObject)Resources.Load("Bullet", typeof(GameObject));
        
        Anim = GetComponent<tk2dSpriteAnimator>();  
        m_Painter = GetComponent<TilePainter>();

        // Starting at the recovery time means the player spawns unstunned.
        secondsSinceLastStun = RecoverySeconds;

        // Requires a ControllerManager mapping for m_Player; GameFlow spawns only joined players.
        playerIndex = ControllerManager.Instance.GetPlayerIndex(m_Player);
    }

    void OnDestroy()
    {
        // Stops rumble so the pad does not keep vibrating after the avatar is gone.
        XInputDotNetPure.GamePad.SetVibration(playerIndex, 0, 0);
    }

    void FixedUpdate()
    {
        if (!playerIndexSet)
        {
            ReservePlayerIndex();
        }
        state = XInputDotNetPure.GamePad.GetState(playerIndex);

        // Timers advance only outside the countdown, so reload and stun times do not run down
        // during it.
        if (playerIndexSet && !CountDown.Instance.IsCountingDown())
        {
            secondsSinceLastShot += Time.deltaTime;
            secondsSinceLastStun += Time.deltaTime;

            // Aiming runs first so that secondsSinceAimStart is current when movement picks a
            // speed and facing.
            UpdateAiming();
            UpdateMovement();
        }

        prevState = state;
    }

    void Update()
    {
        // Leading with 10 percent or less does not count, so secondsSinceLeader resets.
        if (PaintTracker.Instance.IsLeader(m_Painter) && PaintTracker.Instance.GetPercentage(m_Painter) > 10)
        {
            secondsSinceLeader += Time.deltaTime;
        }
        else
        {
            secondsSinceLeader = 0f;
        }

        // Gives 1 at normal speed, 0.3 at a timeScale of 0.3, and 0 at timeScale 0 or 2, so rumble
        // fades as the end-of-round slowdown takes hold.
        float vibrationIntensity = Mathf.Max(1f - Mathf.Abs(1f - Time.timeScale), 0f);

        float rightMotorVibration = CalculateRightMotorVibration() * vibrationIntensity;
        float leftMotorVibration = CalculateLeftMotorVibration() * vibrationIntensity;

        XInputDotNetPure.GamePad.SetVibration(playerIndex, leftMotorVibration, rightMotorVibration);
    }

    float CalculateRightMotorVibration()
    {
        if (secondsSinceLeader > 0f)
        {
            float pulseTime = 0.25f;
            // Makes one short pulse on gaining the lead: t goes from 0 to 1 over 0.25 s, so the
            // value falls from 1, to 0.25 at 0.125 s, and stays at 0 from 0.25 s on.
            float t = Mathf.Clamp(secondsSinceLeader / pulseTime, 0f, 1f);
            float r = t * Mathf.PI;

            return Mathf.Pow(Mathf.Cos(r) * 0.5f + 0.5f, 2f);
        }

        return 0f;
    }

    float CalculateLeftMotorVibration()
    {
        float pulseTime = 0.55f;
        // Not clamped, so it repeats. Sin has period 2 in t, which gives a 0.2 peak every 1.1 s
        // (the first at 0.275 s). Between peaks the value is near zero because of the tenth power,
        // and about 0.0002 when not leading.
        float t = Mathf.Max(secondsSinceLeader / pulseTime, 0f);
        float r = t * Mathf.PI;

        return Mathf.Pow(Mathf.Sin(r) * 0.5f + 0.5f, 10f) * 0.2f;
    }

    void UpdateMovement()
    {
        float normalized_x = state.ThumbSticks.Left.X;
        float normalized_y = state.ThumbSticks.Left.Y;

        // A left stick length below the dead zone counts as no input; the right stick uses a
        // squared comparison instead.
        if (new Vector2(normalized_x, normalized_y).magnitude < LThumbstickDeadZone) // no input from player
        {
            // Each step removes a Deceleration fraction of the velocity: with 0.2, speed drops to
            // 80 percent per step.
            rigidbody.AddForce(rigidbody.velocity * Deceleration * -1f, ForceMode.VelocityChange);
            PlayAnimClip("Idle");
        }
        else
        {
            float maximumSpeed = 0f;

            // Stun takes priority over aiming and plays Idle, but still lets the player creep at
            // the stunned speed.
            if (secondsSinceLastStun < RecoverySeconds)
            {
                maximumSpeed = MaximumSpeedStunned;
                PlayAnimClip("Idle");
            }
            else if (secondsSinceAimStart > 0) // player is aiming
            {
                maximumSpeed = MaximumSpeedAiming;
                PlayAnimClip("Walking");
                rigidbody.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), (new Vector3(state.ThumbSticks.Right.X, state.ThumbSticks.Right.Y, 0).normalized));
            }
            else // player isn't aiming
            {
                maximumSpeed = MaximumSpeed;
                PlayAnimClip("Walking");
                // Faces the current velocity, which lags behind the stick while accelerating.
                rigidbody.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), rigidbody.velocity.normalized);
            }

            // Uses the stick's direction only, so pushing further past the dead zone does not
            // raise the target speed.
            Vector3 targetVelocity = new Vector3(normalized_x, normalized_y, 0).normalized * maximumSpeed;

            // Used only for the log below, which fires when the current motion points away from
            // the target.
            float d = Vector3.Dot(rigidbody.velocity.normalized, targetVelocity.normalized);

            Vector3 force = targetVelocity - rigidbody.velocity;
            // The velocity change per step is capped at Acceleration: reaching target (5,0) from
            // velocity (1,0) with Acceleration 2 adds (2,0).
            Vector3 clamped_force = force.normalized * Mathf.Min(Acceleration, force.magnitude);

            rigidbody.AddForce(clamped_force, ForceMode.VelocityChange);

            if(d < 0)
            {
                Debug.Log(d.ToString());
            }
        }
    }

    private void PlayAnimClip(string clipName)
    {
        // Starting a clip only when it is not already playing stops the animation from resetting
        // every step.
        if(!Anim.IsPlaying(clipName))
        {
            Anim.Play(clipName);
        }
    }

    void UpdateAiming()
    {
        float normalized_x = state.ThumbSticks.Right.X;
        float normalized_y = state.ThumbSticks.Right.Y;

        // Compares squared length with RThumbstickDeadZone, so a value of 0.25 needs the stick
        // pushed to length 0.5. Releasing the stick resets the aim timer.
        if ((new Vector2(normalized_x, normalized_y).sqrMagnitude < RThumbstickDeadZone))
        {
            secondsSinceAimStart = 0f;
        }
        else
        {
            rigidbody.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), new Vector3(normalized_x, normalized_y, 0).normalized);

            secondsSinceAimStart += Time.deltaTime;

            // While the stick is held past AimSeconds, this fires again every ReloadSeconds.
            if (secondsSinceAimStart >= AimSeconds &&
                secondsSinceLastShot >= ReloadSeconds)
            {
                // Knockback and bullet speed both scale with the raw stick vector, so a
                // half-pushed stick halves both; knockback pushes opposite the aim.
                rigidbody.AddForce(new Vector3(normalized_x, normalized_y, 0) * -1f * Knockback, ForceMode.VelocityChange);

                GameObject bullet = Instantiate(Bullet, transform.position, transform.rotation) as GameObject;
                bullet.GetComponent<BulletComponent>().Shooter = this;
                bullet.rigidbody.AddForce(new Vector3(normalized_x, normalized_y, 0) * 200f, ForceMode.VelocityChange);

                // reload time
                secondsSinceLastShot = 0;
            }
        }
    }

    void ReservePlayerIndex()
    {
        // Stops at the first connected pad that no instance has reserved yet.
        for (int i = 0; !playerIndexSet && i != isPlayerIndexReserved.Length; i++)
        {
            XInputDotNetPure.PlayerIndex pIndex = (XInputDotNetPure.PlayerIndex)i;
            XInputDotNetPure.GamePadState gamepadState = XInputDotNetPure.GamePad.GetState(pIndex);

            if(gamepadState.IsConnected && !isPlayerIndexReserved[i])
            {
                isPlayerIndexReserved[i] = true;

                Debug.Log(System.String.Format("{1} GamePad found {0}", pIndex, name));

                playerIndex = pIndex;
                playerIndexSet = true;
            }
        }
    }

    public void OnStun()
    {
        // Restarts the stun window; UpdateMovement caps speed at MaximumSpeedStunned until
        // RecoverySeconds pass.
        secondsSinceLastStun = 0f;
    }
}
