/*
 * Tapped state for star notes. It brings the note forward to z -6 and scales it to 2.2 times its
 * pulsing container's size over 0.3 s. It starts the move to the progress bar only when that scale
 * finishes. It does not call the base OnBegin, so the base's immediate move is replaced.
 */
using UnityEngine;
using System.Collections;

public class StarTappedState : TappedState
{
	#region NoteState Implementation
	public override void OnBegin()
	{
		Vector3 position = ((CurrentContext as NoteContext).gameObject.transform.position);
		position.z = -6.0f;
		(CurrentContext as NoteContext).gameObject.transform.position = position;

		Hashtable scale = new Hashtable();
		scale.Add("scale", new Vector3((CurrentContext as NoteContext).PulsingContainer.localScale.x * 2.2f, (CurrentContext as NoteContext).PulsingContainer.localScale.y * 2.2f, 1.0f));
		scale.Add("time",  0.3f);
		scale.Add("oncomplete",  "OnScaleComplete");
		// iTween calls OnScaleComplete by name on this state's object.
		scale.Add("oncompletetarget", gameObject);
		
		iTween.ScaleTo((CurrentContext as NoteContext).gameObject, scale);
	}

	private void OnScaleComplete()
	{
		OnMoveToProgressBar();
	}

	#endregion 
}
