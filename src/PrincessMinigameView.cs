/*
 * Runs a rhythm-tapping minigame view. On load it subscribes to the static note events; on start
 * it begins the song and the dance animation. It turns note taps, misses and scored notes into
 * star pulses, puppet animations, voice lines and meter fills. Points from notes that reach the
 * meter are added up and divided by a configured total to drive the fill bar. When the bar reports
 * full, the puppet plays a stop animation and then the minigame is marked complete. An inactivity
 * timer arms a hint, which is shown on the next music beat. The NoteContext handlers added in
 * OnViewLoaded are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrincessMinigameView : CustomMinigameView 
{
	
	#region Variables

	//Constants
	private const float PUNCH_SCALE_TIME = 0.75f;
	/// <summary>
	/// This is passed both to the local animation and to the puppet player so the two stay in step.
	/// </summary>
	private const float SPECIAL_DANCE_ANIMATION_SPEED = 1.5f;

	/// <summary>
	/// The fallback total when configuration has no value. With 10, each point fills 10% of the
	/// meter.
	/// </summary>
	private const int DEFAULT_MAX_NUMBER_POINT = 10;

	private const string PRINCESS_HINT_ID 		= "PrincessHint";

	private readonly Vector3 PUNCH_SCALE 		= new Vector3(0.3f, 0.3f, 0.0f);
	/// <summary>
	/// Added to the star's world position to place the hint hand.
	/// </summary>
	private readonly Vector2 OFFSET_HAND_HINT	= new Vector2(20.0f, -50.0f);

	/// <summary>
	/// Every third regular tap in a row plays a motivation voice line. Special notes also play one
	/// and reset the count.
	/// </summary>
	private const int NUMBER_NOTES_TO_MOTIVATION = 3;

	//Externs
	[SerializeField] protected GameObject 				m_ButtonStar;
    [SerializeField] protected PrincessSongManager      m_PrincessSongManager;
    [SerializeField] protected Animation                m_HuckleberryPuppetAnimation;

	[SerializeField] protected AudioClip 				m_NoteMissedSFX;

    // Config values
    private int m_TotalNumberPoints = DEFAULT_MAX_NUMBER_POINT;

	//Privates
	private int m_NoteCount				= 0;
	/// <summary>
	/// The index of the animation picked on the last regular tap. The completion callback uses it
	/// to match the finished animation's name.
	/// </summary>
	private int m_NoteAnimationId		= 0;
	/// <summary>
	/// Set once the meter fills. After that, taps still restart inactivity timers but trigger no
	/// hint stop, pulse or animation.
	/// </summary>
	private bool m_IsMiniGameComplete 	= false;

	/// <summary>
	/// Counts misses since the last successful tap, which resets it to 0.
	/// </summary>
	private int m_NotesNotTapped 		= 0;
	private int m_NotesTapped		 	= 0;
	/// <summary>
	/// Set when the hint timer expires and consumed by the next music beat.
	/// </summary>
	private bool m_CanShowHint			= false;
		
	#endregion
	
	#region MonoBehavior

	protected override void OnDestroy()
	{
        base.OnDestroy();
		
		NoteContext.m_OnNoteTapped						-= OnNoteTapped;
		m_PrincessSongManager.m_OnProgressBarFull 		-= OnMinigameComplete;
		NoteContext.m_OnNoteMovedToMeter 				-= OnNoteMovedToMeter;

		NoteContext.m_OnNoteLeaving 					-= OnNoteLeaving;
		NoteContext.m_OnNoteWaitingState 				-= OnNoteInStar;
	}
	
	public override void OnNotify(ISubject subject, object args)
	{
        // Only a button-up on the star's own button stops the hint and restarts inactivity. Every
        // notification still reaches the base class.
        if (subject is UIButton)
        {
            switch ((eButtonEvent)args)
            {
                case eButtonEvent.ON_UP:
                    if ((subject as UIButton) == m_ButtonStar.GetComponentInChildren<UIButton>())
                    {
                        SingletonComponent<HintManager>.Instance.StopHint(PRINCESS_HINT_ID);
                        RestartInactivityTimers(false);
                    }
                    break;
            }
        }
	
        base.OnNotify(subject, args);
	}
	
	#endregion

	#region MiniGameView Implementation

	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		
		NoteContext.m_OnNoteTapped						+= OnNoteTapped;
		NoteContext.m_OnNoteMovedToMeter 				+= OnNoteMovedToMeter;

		NoteContext.m_OnNoteLeaving 					+= OnNoteLeaving;
		NoteContext.m_OnNoteWaitingState 				+= OnNoteInStar;
		
		// The movement time must be set before Initialize in OnViewStarted, which computes the
		// beat timers from it.
		m_PrincessSongManager.SetMovementTime(NoteContext.MovementTime);
		// The beat event is used here only to time the hint display.
		m_PrincessSongManager.m_OnMusicOnPrehemptiveBeat += OnMusicBeat;
		(m_ProgressBar as FillProgressionBar).m_OnMeterFilled += OnProgressionCompleted;
	}
	
	protected override void OnViewStarted()
	{
		base.OnViewStarted();

        // Read on start, before any note can reach the meter and use it as the divisor.
        m_TotalNumberPoints = ConfigurationManager.Instance.GetIntValue("PrincessMinigameTotalPoints", DEFAULT_MAX_NUMBER_POINT);
        
        // Initialize fetches the AudioSource and creates the beat timers, and StartProgression
        // starts them, so this order is required.
        m_PrincessSongManager.Initialize();
        m_PrincessSongManager.StartProgression();

        // Setting animation wrap modes
    	m_HuckleberryPuppetAnimation["PrincessStartDancing"].wrapMode = WrapMode.ClampForever;
    	m_HuckleberryPuppetAnimation.CrossFade("PrincessStartDancing");

        // Played once. OnStartAnimationComplete then switches to the looping dance idle.
        SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PrincessStartDancing", WrapMode.Once, false, 1.0f, OnStartAnimationComplete);
	}
	
	protected override void OnClosingSequence(Action onDone)
	{
        SingletonComponent<HintManager>.Instance.StopHint(PRINCESS_HINT_ID);
        
        // The payoff animation plays only when the minigame was completed.
        if (m_MinigameCompleted)
        {
            // Setting animation wrap modes.
    	    m_HuckleberryPuppetAnimation["PrincessPayoff"].wrapMode = WrapMode.ClampForever;
    	    m_HuckleberryPuppetAnimation.CrossFade("PrincessPayoff");
        }
		
        base.OnClosingSequence(onDone);
	}

    protected override void StartClosingSequence()
    {
        SingletonComponent<HintManager>.Instance.StopHint(PRINCESS_HINT_ID);

        base.StartClosingSequence();
    }

    protected override void OutroTransitionDone(string animationName)
    {
        base.OutroTransitionDone(animationName);

        // The music fades out over one second after the outro finishes.
        m_PrincessSongManager.FadeMusic(1.0f);
    }

    protected override void OnHintTimerDone()
    {
        base.OnHintTimerDone();

        // The hint is not shown here. OnMusicBeat shows it on the next beat so it lines up with
        // the music.
        m_CanShowHint = true;
    }
	
	#endregion

	#region Progression Functions

	/// <summary>
	/// Reached through the fill bar's one-shot filled callback, that is, after the fill animation
	/// ends at full.
	/// </summary>
	private void OnProgressionCompleted()
	{
		m_IsMiniGameComplete = true;

    	// Setting animation wrap modes
    	m_HuckleberryPuppetAnimation["PrincessStopDancing"].wrapMode = WrapMode.ClampForever;
    	m_HuckleberryPuppetAnimation.CrossFade("PrincessStopDancing");

        // Its completion callback, OnStopAnimationComplete, is what finally reports the minigame
        // as complete.
        SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PrincessStopDancing", WrapMode.ClampForever, false, 1.0f, OnStopAnimationComplete);
	}

    private void OnStopAnimationComplete(string animationName)
    {
        // Completion callbacks for other animations are ignored.
        if (animationName.Equals("PrincessStopDancing"))
        {
        	m_HuckleberryPuppetAnimation.CrossFade("NeutralIdle");
            MinigameCompleted();
        }
    }
    
	#endregion
	
	
	#region Input Events

	private void OnNoteInStar()
	{
		StartStarPunchScale();
	}
	
	private void OnNoteTapped(bool isSpecialNote)
	{
        // Inactivity timers restart on every tap, even after completion.
        RestartInactivityTimers(false);
		
		if ( !m_IsMiniGameComplete )
		{
			SingletonComponent<HintManager>.Instance.StopHint(PRINCESS_HINT_ID);
			
			m_NotesNotTapped = 0;
			m_NotesTapped++;
			
			StartStarPunchScale();

			PlayNoteTappedPuppetAnimation(isSpecialNote);
		}
	}

	private void StartStarPunchScale()
	{
		// Stops any running tween and resets the transform so that rapid pulses start from rest
		// instead of compounding.
		iTween.Stop( m_ButtonStar );
		m_ButtonStar.transform.localPosition 	= Vector3.zero;
		m_ButtonStar.transform.localScale 		= Vector3.one;

		Hashtable punchHash 					= new Hashtable();
		punchHash.Add("amount", 				PUNCH_SCALE);
		punchHash.Add("time", 					PUNCH_SCALE_TIME);
		
		iTween.PunchScale( m_ButtonStar, punchHash );
	}
	
	#endregion

	#region Notes Responses
	private void OnNoteMovedToMeter(int pointAmount)
	{
		// Example: with a total of 10 and 1-point notes, the seventh note gives a ratio of 0.7.
		// Overshoot is clamped by UpdateFill.
		m_NoteCount += pointAmount;
		
		// The float cast avoids integer division; 7 / 10 would otherwise be 0.
		float ratio = (float) m_NoteCount / m_TotalNumberPoints;
		(m_ProgressBar as FillProgressionBar).UpdateFill(ratio);
	}
	
	#endregion
	
	#region Puppet Animations
	private void OnStartAnimationComplete(string animation)
    {
        if (animation.Equals("PrincessStartDancing"))
        {
            PlayDanceIdleAnimation();
        }
    }

    private void PlayNoteTappedPuppetAnimation(bool isSpecialNote)
    {
        if (isSpecialNote)
        {
            PlayMotivationVOs();

            // A special note restarts the regular-tap streak that PlayNoteTappedVO counts.
            m_NotesTapped = 0;

            // Setting animation wrap modes.
        	m_HuckleberryPuppetAnimation["PrimcessSpecialMove"].wrapMode 	= WrapMode.ClampForever;
        	m_HuckleberryPuppetAnimation["PrimcessSpecialMove"].speed 		= SPECIAL_DANCE_ANIMATION_SPEED;
        	m_HuckleberryPuppetAnimation.CrossFade("PrimcessSpecialMove");

            SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PrimcessSpecialMove", WrapMode.Once, false, SPECIAL_DANCE_ANIMATION_SPEED, OnNoteTappedAnimationComplete);
        }
        else
        {
            PlayNoteTappedVO();

            // The integer Random.Range excludes its upper bound, so this always yields a valid
            // list index.
            m_NoteAnimationId = UnityEngine.Random.Range(0, PuppetAnimationConstants.PRINCESS_NOTE__ANIMATION_NAMES.Count);
            Debug.Log("Note Animation ID being set: " + m_NoteAnimationId);

            // Setting animation wrap modes.
            string noteAniName = PuppetAnimationConstants.PRINCESS_NOTE__ANIMATION_NAMES[m_NoteAnimationId];

            // Don't restart the animation if it's already playing.
            if (SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.CurrentAnimationName != noteAniName)
            {
        	    m_HuckleberryPuppetAnimation[noteAniName].wrapMode = WrapMode.ClampForever;
        	    m_HuckleberryPuppetAnimation.CrossFade(noteAniName);

                SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation(noteAniName, WrapMode.ClampForever, false, 1.0f, OnNoteTappedAnimationComplete);
            }
        }
    }

    private void OnNoteTappedAnimationComplete(string animationName)
    {
        Debug.Log("Note Tapped Animation Complete: " + m_NoteAnimationId);

        // This matches only the animation picked on the most recent regular tap. An earlier pick
        // finishing after a new one was chosen does not return to idle.
        if (animationName.Equals(PuppetAnimationConstants.PRINCESS_NOTE__ANIMATION_NAMES[m_NoteAnimationId]) ||
            animationName.Equals("PrimcessSpecialMove"))
        {
            PlayDanceIdleAnimation();
        }
    }

    private void PlayDanceIdleAnimation()
    {
    	m_HuckleberryPuppetAnimation.CrossFade("PrincessDanceIdle");
    	
        // Looped, with no callback. It stays until the next tap or stop animation replaces it.
        SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PrincessDanceIdle", WrapMode.Loop, false, 1.0f, null);        
    }

	#endregion
	
    #region Song Events & Delegates
	private void OnMusicBeat()
	{
		// Shows at most one hint per hint-timer expiry, because the flag is cleared below.
		if ( m_CanShowHint )
		{
			// play audio
        	VOController.Instance.PlayVO(VOData.PRINCESS_HINT, null, true);
			
			SingletonComponent<HintManager>.Instance.StartTapHint(new Vector3(m_ButtonStar.transform.position.x + OFFSET_HAND_HINT.x, 
																				m_ButtonStar.transform.position.y + OFFSET_HAND_HINT.y, 
																				-7.0f),
                                                                                -1f, PRINCESS_HINT_ID);

			m_CanShowHint = false;
			
			// Restarting the timers makes the next hint wait a full interval again.
			RestartInactivityTimers(false);	
		}
	}

	private void OnNoteLeaving()
	{
		m_NotesNotTapped++;

		AudioManager.Instance.PlaySFX(m_NoteMissedSFX);
	}

    private void PlayNoteTappedVO()
    {
        // Example: m_NotesTapped is incremented before this runs, so the third regular tap after a
        // reset reaches 3, plays the line and resets to 0.
        if (m_NotesTapped >= NUMBER_NOTES_TO_MOTIVATION)
        {
            m_NotesTapped = 0;

			PlayMotivationVOs();
        }
    }
    #endregion
}
