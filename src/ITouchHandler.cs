using UnityEngine;

// the interface that touch handling classes must define in order to channel events that they opt into higher
public interface ITouchHandler
{
    /// ITouchHandler methods called by the SimpleTouchReceiverMobile for listeners which have opted into this object as a handler
    bool FingerBegin(TouchEvent evt);
    /// <summary>
    /// These get TouchEvent by value; edits stay local to each call, and only FingerBegin reports a
    /// result.
    /// </summary>
    void FingerMove(TouchEvent evt);
    void FingerEnd(TouchEvent evt);
    void FingerCancel(TouchEvent evt);
	
	GameObject Owner { get; }
}
