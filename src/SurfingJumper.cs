/*
 * Surfing jumper that supplies the surfing jump force key, landing clip and trick clips, and fits
 * a trick animation into the airborne time. When there is more time than one trick clip needs, it
 * loops a jump idle and uses a timer to start the trick later. Otherwise it plays a random trick
 * sped up or slowed down to fit the time left.
 */
using UnityEngine;

public class SurfingJumper : Jumper {

    /// <summary>
    /// Delays the trick during long jumps; its StartTime is set per jump in StartJumpAnimation, and
    /// finishing calls StartJumpAnimation again.
    /// </summary>
    private Timer m_JumpIdleAnimationTimer = new Timer(0f);

    private const string JUMP_FORCE_KEY = "Surfing_JumpForce";
    private const float LANDING_PERCENTAGE = 0.25f;
    private const string SURFING_LEAVE_ANIMATION_NAME = "SurfEndJump";
    private const string SURFING_JUMP_ANIMATION_NAME = "SurfJumpIdle";
    private const string SURFING_IDLE_ANIMATION_NAME = "SurfIdle";

    protected override string JumpForceKey
    {
        get {
            return JUMP_FORCE_KEY;
        }
    }

    protected override float LandingAnimationPercentage
    {
        get {
            return LANDING_PERCENTAGE;
        }
    }

    protected override string LandingAnimationName
    {
        get {
            return SURFING_LEAVE_ANIMATION_NAME;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_JumpIdleAnimationTimer.m_OnDone = StartJumpAnimation;
    }

    protected override void Update()
    {
        base.Update();
        
        // The idle timer only advances while unpaused, so pausing also delays the trick.
        if (!PauseManager.Instance.IsPaused)
        {
            m_JumpIdleAnimationTimer.Update();
        }
    }

    protected override void StartJumpAnimation()
    {
        //Calculating the speed of the animation
        float animationTime = m_JumpLength - m_JumpElapsedTime - (m_LandingAnimationLength * LandingAnimationPercentage);
        float newSpeed = 1f;

        // Example: jump length 2, elapsed 0, landing clip 0.8 (25% is 0.2) gives 1.8; with
        // crossfade 0.1 and trick clip 1.0, 1.8 - 0.2 = 1.6 > 1.0, so the idle plays and the timer
        // waits 0.6 s. If elapsed time reaches 0.6, the next call gets 1.2, fails the test, and
        // plays the trick at 1.0 / 1.2 ≈ 0.83 speed.
        if (animationTime - (m_PuppetAnimationPlayer.CrossFadeLength * 2f)  > m_JumpAnimationLength)
        {
            m_JumpIdleAnimationTimer.StartTime = animationTime - (m_PuppetAnimationPlayer.CrossFadeLength * 2f) - m_JumpAnimationLength;
            m_JumpIdleAnimationTimer.Restart();
            PlayIdleAnimation();
        }
        else
        {
            // Speed is clip length over time left, so less time than the clip speeds the trick up
            // and more time slows it down.
            newSpeed = m_JumpAnimationLength / animationTime;
            PlayJumpAnimation(newSpeed);
        }
    }

    protected override bool IsValidJumpAnimation(string animationName)
    {
        return PuppetAnimationConstants.SURFING_TRICK_ANIMATION_NAMES.Contains(animationName);
    }

    protected override void SetAnimationLengths()
    {
        m_LandingAnimationLength = m_PuppetAnimationPlayer.GetClipLength(SURFING_LEAVE_ANIMATION_NAME);
        // The first trick clip's length is used for every trick, since PlayJumpAnimation picks one
        // at random.
        m_JumpAnimationLength = m_PuppetAnimationPlayer.GetClipLength(PuppetAnimationConstants.SURFING_TRICK_ANIMATION_NAMES[0]);
    }

    protected override void PlayJumpAnimation(float speed)
    {
        // Random.Range with int bounds excludes Count, so any listed trick can be picked;
        // ClampForever holds the last frame until the completion callback.
        m_PuppetAnimationPlayer.PlayAnimation(PuppetAnimationConstants.SURFING_TRICK_ANIMATION_NAMES[UnityEngine.Random.Range(0, PuppetAnimationConstants.SURFING_TRICK_ANIMATION_NAMES.Count)], WrapMode.ClampForever, false, speed, OnJumpAnimationComplete);
    }

    protected override void PlayIdleAnimation()
    {
        base.PlayIdleAnimation();
        // Any state other than READY plays the jump idle loop; only READY plays the plain surfing
        // idle loop.
        if (JumpState != eJumpStates.READY)
        {
            m_PuppetAnimationPlayer.PlayAnimation(SURFING_JUMP_ANIMATION_NAME, WrapMode.Loop, false);
        }
        else
        {
            m_PuppetAnimationPlayer.PlayAnimation(SURFING_IDLE_ANIMATION_NAME, WrapMode.Loop, false);
        }
    }
}
