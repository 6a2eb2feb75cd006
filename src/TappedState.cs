/*
 * On entering, a tapped note plays its move-to-meter sound and tweens to the progress bar's x and
 * y while shrinking to zero over the same time. When the move completes, it reports its point
 * amount through the static moved-to-meter event, stops its tweens and marks the state done.
 */
using UnityEngine;
using System.Collections;

/* The base state for a note in the Princess MiniGame.
 * All subsequent states for the note should inherit from this state, to achieve
 * the OnMoveToProgressBar effect that all notes should do.
 */
public class TappedState : NoteState
{
    #region NoteState Implementation
    public override void OnBegin()
    {
        base.OnBegin();
        OnMoveToProgressBar();
    }

    protected virtual void OnMoveToProgressBar()
    {
        AudioManager.Instance.PlaySFX((CurrentContext as NoteContext).MoveToMeterSFX);
        
        Hashtable move = new Hashtable();
        // The note keeps its own z so its depth ordering does not change during the move.
        move.Add("position", new Vector3((CurrentContext as NoteContext).ProgressBarTransform.position.x, 
                                         (CurrentContext as NoteContext).ProgressBarTransform.position.y,
                                         (CurrentContext as NoteContext).gameObject.transform.position.z));
        move.Add("time", PrincessMinigameConstants.MOVE_TIME_PROGRESS);
        // Only the move has a completion callback. The shrink uses the same time, so both end
        // together.
        move.Add("oncomplete", "OnMoveToProgressBarComplete");
        move.Add("oncompletetarget", gameObject);
        
        iTween.MoveTo((CurrentContext as NoteContext).gameObject, move);

        Hashtable shrink = new Hashtable();
        shrink.Add("scale", Vector3.zero);
        shrink.Add("time", PrincessMinigameConstants.MOVE_TIME_PROGRESS);

        iTween.ScaleTo((CurrentContext as NoteContext).gameObject, shrink);
    }

	protected virtual void OnMoveToProgressBarComplete()
	{
		OnTappedAnimationsComplete();
	}
	
	protected virtual void OnTappedAnimationsComplete()
	{
        // The minigame view adds these points to the meter.
        NoteContext.m_OnNoteMovedToMeter((CurrentContext as NoteContext).m_PointAmount);

        // Any tween still running on the note is stopped before the state ends.
        iTween.Stop((CurrentContext as NoteContext).gameObject);

		m_IsDone = true;
	}
    #endregion
}
