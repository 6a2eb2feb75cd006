/*
 * Contract for objects that respond to pause and resume calls.
 */
using UnityEngine;

public interface IPausable
{
    void OnPause();
    void OnResume();
}
