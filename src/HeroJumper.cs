using UnityEngine;

/// <summary>
/// Hero jumper.
/// </summary>
public class HeroJumper : Jumper
{
  /// <summary>
  /// Jump force configuration value key.
  /// </summary>
  private const string JUMP_FORCE_KEY = "Hero_JumpForce";

  /// <summary>
  /// The running sfx tag.
  /// </summary>
  private const string RUNNING_SFX_TAG = "RunningSFX";

  /// <summary>
  /// The percentage where we move back to the Idle animation.
  /// </summary>
  private const float LANDING_PERCENTAGE = 0.1f;

  /// <summary>
  /// The run sfx start.
  /// </summary>
  [SerializeField]
  protected AudioClip m_RunSFXStart;

  /// <summary>
  /// The run sfx loop.
  /// </summary>
  [SerializeField]
  protected AudioClip m_RunSFXLoop;

  /// <summary>
  /// The run sfx end.
  /// </summary>
  [SerializeField]
  protected AudioClip m_RunSFXEnd;

  /// <summary>
  /// Gets the jump force key.
  /// </summary>
  /// <value>The jump force key.</value>
  protected override string JumpForceKey
  {
    get
    {
      return JUMP_FORCE_KEY;
    }
  }

  /// <summary>
  /// Gets the landing animation percentage.
  /// </summary>
  /// <value>The landing animation percentage.</value>
  protected override float LandingAnimationPercentage
  {
    get
    {
      // The fly animation hands over when the jump has less left than 10% of the landing clip's
      // length.
      return LANDING_PERCENTAGE;
    }
  }

  /// <summary>
  /// Gets the name of the landing animation.
  /// </summary>
  /// <value>The name of the landing animation.</value>
  protected override string LandingAnimationName
  {
    get
    {
      return "HeroRunCycle";
    }
  }

  /// <summary>
  /// Unity Update method
  /// </summary>
  protected override void Update()
  {
    base.Update();

    // Use Item Up animation later in the FLY animation, before Landing animation
    if (JumpState == eJumpStates.JUMPING && m_JumpElapsedTime > m_JumpLength - m_LandingAnimationLength * LandingAnimationPercentage)
    {
      // The name passed must satisfy IsValidJumpAnimation, or the base would not treat it as the
      // jump ending.
      OnJumpAnimationComplete("HeroFlyUp");
    }
  }

  /// <summary>
  /// Handle the jump animation end.
  /// </summary>
  public override void OnComplete()
  {
    if (!AudioManager.IsInstanceNull)
    {
      // DestroyManager calls OnComplete and also runs from OnDestroy, so AudioManager may already
      // be gone.
      AudioManager.Instance.StopLoopingSFX(RUNNING_SFX_TAG, false);
    }

    base.OnComplete();
  }

  /// <summary>
  /// Starts the jump animation.
  /// </summary>
  protected override void StartJumpAnimation()
  {
    m_PuppetAnimationPlayer.PlayAnimation("HeroFlyUp", WrapMode.ClampForever, false, 1f, null);

    // The running loop stops on take-off; PlayIdleAnimation starts it again on landing.
    AudioManager.Instance.StopLoopingSFX(RUNNING_SFX_TAG, false);
  }

  /// <summary>
  /// Determines if the animation is a valid jump animation.
  /// </summary>
  /// <returns><c>true</c>, if valid jump animation was ised, <c>false</c> otherwise.</returns>
  /// <param name="animationName">Animation name.</param>
  protected override bool IsValidJumpAnimation(string animationName)
  {
    return animationName == "HeroFlyUp";
  }

  /// <summary>
  /// Sets the animation lengths.
  /// </summary>
  protected override void SetAnimationLengths()
  {
    m_JumpAnimationLength = m_PuppetAnimationPlayer.GetClipLength("HeroFlyUp");
    // The landing length comes from the run cycle, since that is what LandingAnimationName
    // returns.
    m_LandingAnimationLength = m_PuppetAnimationPlayer.GetClipLength(LandingAnimationName);
  }

  /// <summary>
  /// Plays the idle animation.
  /// </summary>
  protected override void PlayIdleAnimation()
  {
    AudioManager.Instance.PlayLoopingSFX(RUNNING_SFX_TAG, m_RunSFXStart, m_RunSFXLoop, m_RunSFXEnd);

    // For the hero, idle is the looping run cycle, with its running sound.
    m_PuppetAnimationPlayer.PlayAnimation("HeroRunCycle", WrapMode.Loop, false, 1f, null);
  }

  /// <summary>
  /// Plays the jump animation.
  /// </summary>
  protected override void PlayJumpAnimation(float speed)
  {
    m_PuppetAnimationPlayer.PlayAnimation("HeroFlyUp", WrapMode.ClampForever, false, speed, null);
  }
}
