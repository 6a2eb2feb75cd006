using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Minigame view that wires the jump button so any jump clears the tap and pulse hints and marks
/// the player as having jumped.
/// </summary>
public class JumpCollectionView : CustomMinigameView
{
	private const string HINT_ID = "jumping";
	private const string PULSE_HINT_ID = "JumpButtonPulse";

	[SerializeField] protected JumpCollectionManager m_JumpCollectionManager;
	[SerializeField] protected Transform m_HintVisualAnchor;
	[SerializeField] protected UIButton m_JumpButton;
	
	private bool m_HasEverJumped = false;
	
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		m_JumpButton.ButtonFiredResponse += OnJumpButtonFired; 
	}

	protected override void OnOpeningSequence(System.Action onDone)
	{
		base.OnOpeningSequence(onDone);
		m_JumpCollectionManager.InitManager();
	}

	protected override void OnClosingSequence(System.Action onDone)
	{
		// Hints are stopped on both closing paths, so neither hint outlives the view whichever
		// path runs.
		HintManager.Instance.StopHint(HINT_ID);
		HintManager.Instance.StopHint(PULSE_HINT_ID);
		m_JumpCollectionManager.DestroyManager();
		base.OnClosingSequence(onDone);
	}
	
	protected override void OnHintTimerDone()
	{
		base.OnHintTimerDone();
		HintManager.Instance.StartTapHint(m_HintVisualAnchor.position, 5f, HINT_ID);
	}

	protected override void StartClosingSequence()
	{
		HintManager.Instance.StopHint(HINT_ID);
		HintManager.Instance.StopHint(PULSE_HINT_ID);
		base.StartClosingSequence();
	}

	public override bool PlayPromptVO(string promptVOKey)
	{
		// If it fails to play, the pulse hint will remain using the real minigame end timer, not a prompt voice timer.
		HintManager.Instance.StartPulseHint(m_JumpButton.transform.GetChild(0).gameObject, -1f, PULSE_HINT_ID, null, null, null);
		return base.PlayPromptVO(promptVOKey);
	}

	private void OnJumpButtonFired()
	{
		m_HasEverJumped = true;
		// A jump counts as activity, so inactivity timers restart along with the hints being
		// cleared.
		RestartInactivityTimers(false);
		HintManager.Instance.StopHint(HINT_ID);
		HintManager.Instance.StopHint(PULSE_HINT_ID);
	}

	// Overriding to include the jump button in the pulse hint while the FTUX intro prompt is playing.
	public override bool PlayCustomIntroVO(string customVOKey)
	{
		if(m_HasEverJumped == false)
		{
			if(customVOKey == CustomMinigameView.INTRO_FTUX)
			{
				// If it fails to play, the pulse hint will remain using the real minigame end timer, not a prompt voice timer.
				HintManager.Instance.StartPulseHint(m_JumpButton.transform.GetChild(0).gameObject, -1f, PULSE_HINT_ID, null, null, null);
			}
			return base.PlayCustomIntroVO(customVOKey);
		}
		else
		{
			// Once the player has jumped, the intro is reported as ended without playing, and
			// false is returned as when playback does not start.
			OnCustomIntroVOEnded();
			return false;
		}
	}
}
