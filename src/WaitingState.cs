/*
 * The window in which a note can be tapped. OnBegin shows the note button, starts a pause-aware
 * timer for the wait time and raises the waiting event. If the button fires first, the state
 * raises the tapped event with the note's special flag, sets the push state, switches to
 * TAPPED_STATE and stops the timer. Otherwise the timer marks the state done. OnEnd hides the
 * button.
 */
using UnityEngine;

public class WaitingState : NoteState 
{	
	#region Fields
	[SerializeField] protected UIButton m_NoteButton;

	protected Timer m_WaitTimer;
	protected float m_WaitTime = float.NaN;
    private const float RATIO_BEAT = 0.8f;
	
	#endregion
	
	#region MonoBehaviour Methods
	protected override void Awake()
	{
		base.Awake();
		
		m_WaitTimer = new Timer(0.0f);
        m_WaitTimer.IsHandlingPauseManager = true;
		m_WaitTimer.m_OnDone 					= OnNoteWaitComplete;
		// Subscribed in Awake and removed in OnDestroy.
		m_NoteButton.ButtonFiredResponse 		+= OnNoteButtonFired;
	}

    void Update()
    {
        if (m_WaitTimer != null)
        {
            m_WaitTimer.Update();
        }
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		m_NoteButton.ButtonFiredResponse 		-= OnNoteButtonFired;
	}
	#endregion
	
	#region Object State Implementation
	public override void OnBegin()
	{
		base.OnBegin();

        if (ConfigurationManager.IsInstanceNull)
        {
            // Example: a 0.5 s beat gives 0.4 s. LengthOfBeat is NaN until a SongManager has run
            // CalculateBeat.
            m_WaitTime = SongManager.LengthOfBeat * RATIO_BEAT;
        }
        else
        {
            // this ratio will be a percentage of the actual beat
            m_WaitTime = ConfigurationManager.Instance.GetFloatValue("PrincessMinigameNoteWaitTime",
                                                                     SongManager.LengthOfBeat * RATIO_BEAT);
        }


        m_NoteButton.gameObject.SetActive(true);
		m_WaitTimer.Start(m_WaitTime);
		
		NoteContext.m_OnNoteWaitingState();
	}

	protected virtual void OnNoteWaitComplete()
	{
		m_IsDone = true;
	}	

	public override void OnEnd()
	{
		base.OnEnd();
		
		m_NoteButton.gameObject.SetActive(false);
	}

	private void OnNoteButtonFired()
	{
		NoteContext.m_OnNoteTapped((m_CurrentContext as NoteContext).IsSpecialNote);
		
		(CurrentContext as NoteContext).SetNotePushState();
		// The timer is stopped as well, so OnNoteWaitComplete does not fire after the switch to
		// the tapped state.
		CurrentContext.SetCurrentState(eNoteStateId.TAPPED_STATE);
		m_WaitTimer.Stop();
	}
	#endregion
}
