using UnityEngine;
using System;
using TelraTia.Extensions;

/// <summary>
/// Prop whose child Animation clips play forward to show and backward to hide. A Timer set to the
/// longest clip length fires the completion callback.
/// </summary>
public class DressUpProp : MonoBehaviour
{
	// The event that allows access for when this prop has finished an animation
	public Action m_PropAnimationCompletedDelegate;

	// The array of animations attached to prop
	private Animation[] m_Animations;

	// The timer that keeps track of the prop show/hide animation length
	private Timer m_AnimationTimer;

	// ==============================================================================================
	#region UNITY FUNCTIONS

	private void Start()
	{
		m_Animations = GetComponentsInChildren<Animation>();

		float longestAnimTime = 0.0f;
		foreach (Animation anim in m_Animations)
		{
			if (anim != null)
			{
				// Every child Animation needs a default clip, because its name is read here.
				string clipName = anim.clip.name;
				// Pause the playback at the first frame - this is where it begins for "Show" animations and ends for "Hide" animations
				anim.PauseAnimationOnFirstFrame(clipName);

				// For example, clips of 0.5s and 1.2s give the timer a length of 1.2s.
				if (anim.clip.length > longestAnimTime)
				{
					longestAnimTime = anim.clip.length;
				}
			}
		}

		// Set up the timer used to determine when the animation has finished
		m_AnimationTimer = new Timer(0.0f);
		m_AnimationTimer.IsHandlingPauseManager = true;
		m_AnimationTimer.m_OnDone += AnimationDone;
		m_AnimationTimer.StartTime = longestAnimTime;
	}

	private void OnDestroy()
	{
		m_AnimationTimer.m_OnDone -= AnimationDone;
	}

	private void Update()
	{
		m_AnimationTimer.Update();
	}

	#endregion // END UNITY FUNCTIONS
	// ==============================================================================================

	/// <summary>
	/// Shows the prop using an animation.
	/// </summary>
	/// <param name="callback">A callback that can be used to return after the animation is completed.</param>
	public void Show(Action callback)
	{
		PlayAnimations(callback, true);
	}

	/// <summary>
	/// Hides the prop using an animation.
	/// </summary>
	/// <param name="callback">A callback that can be used to return after the animation is completed.</param>
	public void Hide(Action callback)
	{
		PlayAnimations(callback, false);
	}

	/// <summary>
	/// Abstracted code to play either the hide or show prop animations including the setup of a timer completion callback (if required).
	/// </summary>
	/// <param name="callback">A callback that can be used to return after the animation is completed.</param>
	/// <param name="show">Determines if the animation is a show (true) or hide (false) direction.</param>
	private void PlayAnimations(Action callback, bool show)
	{
		bool foundAnims = false;

		// Go through and begin the appropriate playback for each animation attached to the prop
		foreach (Animation anim in m_Animations)
		{
			if (anim != null)
			{
				foundAnims = true;

				string clipName = anim.clip.name;
				if (show)
				{	
					// To Show, start this animation at time 0 and playback normally (speed of 1)
					anim[clipName].time = 0;
					anim[clipName].speed = 1.0f;
				}
				else
				{	
					// To Hide, start this animation at the TOTAL LENGTH of the animation and play it backwards (speed of -1)
					anim[clipName].time = anim[clipName].length;
					anim[clipName].speed = -1;
				}

				// Initiate the appropriate playback
				anim.Play();
			}
		}

		// If and animation was played and the timer value is greater than 0 then proceed to set up the timer for completion callback
		if (foundAnims && m_AnimationTimer.StartTime > 0)
		{
			// Start the timer and store any existing delegate
			m_AnimationTimer.Start();
			// Only one callback is held. Calling Show or Hide again before the timer ends replaces
			// the earlier callback, which then never runs.
			m_PropAnimationCompletedDelegate = callback;
		}
		else
		{
			// Otherwise given that no animation was played instead return directly
			if (callback != null)
			{
				// With no animations, or a longest clip of zero length, the callback runs at once
				// inside Show or Hide.
				callback();
			}
		}
	}

	/// <summary>
	/// Delegate called once the animation time has expired.
	/// </summary>
	private void AnimationDone()
	{
		// Once the animation is done nullify the callback and invoke it (it may set up a new one)
		if (m_PropAnimationCompletedDelegate != null)
		{
			Action callback = m_PropAnimationCompletedDelegate;
			m_PropAnimationCompletedDelegate = null;
			callback();
		}
	}
}
