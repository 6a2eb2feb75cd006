using UnityEngine;


public interface ITouchable
{
    /// Called when a finger event occurs (while the object is touch registered)
    bool OnTouchBegan( TouchEvent evt );
    /// <summary>
    /// Moved and ended return nothing, unlike the bool returned by OnTouchBegan.
    /// </summary>
    void OnTouchMoved( TouchEvent evt );
    void OnTouchEnded( TouchEvent evt );
}
