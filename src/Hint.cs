using System;
using UnityEngine;

/// <summary>
/// Base class for the hints (inherit from this class and define your behaviour when the start and stop methods are called).
/// </summary>
public class Hint : MonoBehaviour
{
    /// <summary>
    /// Starts the hint showing.
    /// </summary>
    /// <param name="onDone">Determines the behaviour when the hint is started.</param>
    public virtual void StartHint(Action onDone = null)
    {
        // The base version only calls onDone at once; an override must still call onDone itself
        // when it finishes.
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Stops the hint showing.
    /// </summary>
    /// <param name="onDone">Determines the behaviour when the hint is stopped.</param>
    public virtual void StopHint(Action onDone = null)
    {
        if (onDone != null)
        {
            onDone();
        }
    }
}
