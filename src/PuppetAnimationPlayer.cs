/*
 * Drives a legacy Animation component on the same GameObject. PlayAnimation cross-fades to a named
 * clip and arms a countdown timer with the clip's play time; when that timer fires,
 * OnAnimationDone returns to the looping idle clip and then runs the caller's one-shot completion
 * delegate. The timer only advances from this component's Update, so completion depends on the
 * component running. One animation name, one go-back-to-idle flag and one delegate are tracked at
 * a time, and each successful PlayAnimation call replaces all three. PlayRandomIdleAnimation can
 * instead start a looping clip at a random offset with the timer stopped.
 */
using System;
using UnityEngine;

public class PuppetAnimationPlayer : MonoBehaviour {
    /// <summary>
    /// Receives the name of the clip whose timer just ran out.
    /// </summary>
    public delegate void CharacterAnimationCompletedDelegate(string animation);

    ///////////////////////////////////////////////
    //////////// Member Fields ////////////////////
    ///////////////////////////////////////////////

    //---------------------------------------------
    // Constants
    //---------------------------------------------
    private const float DEFAULT_CROSS_FADE_LENGTH = 0.3f;
    /// <summary>
    /// Clip played by PlayIdleAnimation; if the Animation component has no clip by this name,
    /// PlayAnimation ignores the request and no idle plays.
    /// </summary>
    private const string IDLE_ANIMATION_NAME = "NeutralIdle";

    //---------------------------------------------
    // Serialize Fields
    //---------------------------------------------
    [SerializeField]
    protected AnimationClip[] m_AnimationClipIdle;
	/// <summary>
	/// When true, PlayRandomIdleAnimation indexes MAIN_MENU_IDLE_ANIMATION_NAMES on the Animation
	/// component directly, so both names must exist as clips there.
	/// </summary>
	public bool IsUsingNewPipeline = false;

	//---------------------------------------------
	// Static Fields
	//---------------------------------------------
	private static readonly string[] MAIN_MENU_IDLE_ANIMATION_NAMES = new string[]
	{
		"MainMenuIdledance1",
		"MainMenuIdledance2"
	};

	//---------------------------------------------
	// Private Members
	//---------------------------------------------
	private CharacterAnimationCompletedDelegate m_CharacterAnimationCompletedDelegate;
    private Animation m_CharacterAnimation;
	/// <summary>
	/// Name of the clip the timer is counting down for; OnAnimationDone clears it to null before
	/// any callback runs.
	/// </summary>
	private string m_CurrentAnimationName;
	/// <summary>
	/// Decides whether OnAnimationDone starts the idle clip; set by each PlayAnimation call and put
	/// back to true after every completion.
	/// </summary>
	private bool m_GoBackToIdle = true;
	/// <summary>
	/// Its m_OnDone event drives OnAnimationDone; its duration stays zero until PlayAnimation sets
	/// StartTime.
	/// </summary>
	private Timer m_AnimationTimer = new Timer(0.0f);
    private float m_CrossFadeLength = DEFAULT_CROSS_FADE_LENGTH;

	//---------------------------------------------
	// Public Members
	//---------------------------------------------
	public float CrossFadeLength
	{
		get{ return m_CrossFadeLength; }
		set{ m_CrossFadeLength = value; }
	}

	public string CurrentAnimationName
	{
		get { return m_CurrentAnimationName; }
	}

    ///////////////////////////////////////////////
    ////////// Utility Methods ////////////////////
    ///////////////////////////////////////////////

    private void Awake()
    {
        // If no Animation component is found this stays null, and PlayAnimation and GetClipLength
        // then return without doing anything.
        m_CharacterAnimation = GetComponent<Animation>();
        m_AnimationTimer.IsHandlingPauseManager = true;
		// Paired with the unsubscribe in OnDestroy, so the timer holds no handler on a destroyed
		// component.
		m_AnimationTimer.m_OnDone += OnAnimationDone;
    }

    private void OnDestroy()
    {
        m_AnimationTimer.m_OnDone -= OnAnimationDone;
    }

    private void Update()
    {
        // The countdown only moves while this Update runs, so a disabled component delays the
        // completion callback.
        m_AnimationTimer.Update();
    }

    ///////////////////////////////////////////////
    //////// Interface Methods ////////////////////
    ///////////////////////////////////////////////

	/// <summary>
	/// Clears the call back delegate.
	/// </summary>
	public void ClearCallback()
	{
		m_CharacterAnimationCompletedDelegate = null;
	}

	/// <summary>
	/// Resets the cross fade length to the default.
	/// </summary>
	public void ResetCrossFadeLength()
	{
		m_CrossFadeLength = DEFAULT_CROSS_FADE_LENGTH;
	}

	/// <summary>
	/// Plays a random idle animation.
	/// </summary>
	public void PlayRandomIdleAnimation()
	{
		if(IsUsingNewPipeline)
		{
			// Integer Range excludes the upper bound, so with two names the index is 0 or 1.
			int index = UnityEngine.Random.Range(0, MAIN_MENU_IDLE_ANIMATION_NAMES.Length);
			// Starts at a random point in the clip, between 0 and its length, so repeated calls do
			// not all begin on the first frame.
			m_CharacterAnimation[MAIN_MENU_IDLE_ANIMATION_NAMES[index]].time = UnityEngine.Random.Range(0,m_CharacterAnimation[MAIN_MENU_IDLE_ANIMATION_NAMES[index]].length);
			m_CharacterAnimation[MAIN_MENU_IDLE_ANIMATION_NAMES[index]].wrapMode = WrapMode.Loop;
			m_CharacterAnimation.Play(MAIN_MENU_IDLE_ANIMATION_NAMES[index]);
			// With the timer stopped OnAnimationDone will not fire for this clip, and
			// CurrentAnimationName keeps whatever it held before.
			m_AnimationTimer.Stop();
		}
		else
		{
			PlayIdleAnimation();
		}
	}

    /// <summary>
    /// Plays the given animation.
    /// </summary>
    public void PlayAnimation(string animationName, WrapMode wrapMode = WrapMode.Once, bool goBackToIdle = true, float speed = 1.0f, CharacterAnimationCompletedDelegate onCompletedDelegate = null)
    {
        // An unknown or empty name changes nothing: the current clip, delegate and timer carry on.
        if (m_CharacterAnimation != null && m_CharacterAnimation.GetClip(animationName) != null && !string.IsNullOrEmpty(animationName))
        {
            AnimationState animationState = m_CharacterAnimation[animationName];
            animationState.wrapMode = wrapMode;
            animationState.speed = speed;
            m_CharacterAnimation.CrossFade(animationName);
            m_CurrentAnimationName = animationName;
            m_GoBackToIdle = goBackToIdle;
            // Replaces any earlier delegate, which is then never invoked.
            m_CharacterAnimationCompletedDelegate = onCompletedDelegate;
            // Play time in seconds scaled by speed, e.g. a 2 s clip at speed 0.5 gives 2 / 0.5 = 4
            // s; at speed 2 it gives 1 s.
            m_AnimationTimer.StartTime = animationState.length / animationState.speed;
            m_AnimationTimer.Start();
        }
    }

    /// <summary>
    /// Plays an idle animation.
    /// </summary>
    public void PlayIdleAnimation()
    {
        // Looping, with go-back-to-idle on and no delegate. The timer still fires after one loop
        // length, so OnAnimationDone restarts the idle each cycle.
        PlayAnimation(IDLE_ANIMATION_NAME, WrapMode.Loop);
    }

    /// <summary>
    /// Stops any animation.
    /// </summary>
    public void StopAnimations()
    {
        if (m_CharacterAnimation != null)
        {
            m_CharacterAnimation.Stop();
        }
        // The stopped timer means no completion callback and no return to idle; the stored name
        // and delegate stay until the next PlayAnimation overwrites them.
        m_AnimationTimer.Stop();
    }

    ///////////////////////////////////////////////
    /////////// Accessor Methods //////////////////
    ///////////////////////////////////////////////
    public float GetClipLength(string animationName)
    {
        if (m_CharacterAnimation != null && m_CharacterAnimation.GetClip(animationName) != null && !string.IsNullOrEmpty(animationName))
        {
            return m_CharacterAnimation[animationName].length;
        }
        // NaN fails every comparison, so callers must test with float.IsNaN rather than comparing
        // with a number.
        return float.NaN;
    }

    ///////////////////////////////////////////////
    /////////// Callback Methods //////////////////
    ///////////////////////////////////////////////
    private void OnAnimationDone()
    {
        // Skips the whole completion when no tracked animation is set.
        if (!string.IsNullOrEmpty(m_CurrentAnimationName))
        {
            string animationName = m_CurrentAnimationName;
            // Name and delegate are copied out and cleared before PlayIdleAnimation, because that
            // call overwrites these same fields.
            m_CurrentAnimationName = null;
            CharacterAnimationCompletedDelegate del = m_CharacterAnimationCompletedDelegate;
            m_CharacterAnimationCompletedDelegate = null;
            if (m_GoBackToIdle)
            {
                PlayIdleAnimation();
            }
			// PlayIdleAnimation already leaves this true; it is also reset here when idle was not
			// requested.
			m_GoBackToIdle = true;
            if(del != null)
            {
                // Invoked last, so a delegate that starts another animation replaces the idle clip
                // just started.
                del.Invoke(animationName);
            }
        }
    }
}
