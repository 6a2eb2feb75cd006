/*
 * Tap handling contract; OnTapped receives the touch event and returns a bool result.
 */
using UnityEngine;


public interface ITappable
{
    bool OnTapped( TouchEvent evt );
}
