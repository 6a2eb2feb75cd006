using UnityEngine;


/// <summary>
/// A value type, so each handler gets its own copy.
/// </summary>
public struct TouchEvent
{
    public int fingerId;		// the finger ID's this is for (or single value if not using fingerId)
    public Vector2 position;	// the position of the finger (or mouse) that this is for

    public Vector2 deltaPosition;
    public float deltaTime;
    public int tapCount;
    public TouchPhase phase;	// the phase of the touch that this is for
}
