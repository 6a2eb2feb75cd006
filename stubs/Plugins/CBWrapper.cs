// Stand-in for the maker's Chartboost wrapper (CBWrapper): no interstitial is ever shown here; a request is
// written to the log and the caller's callback still runs, as after an ad that was not shown.
using System;
using UnityEngine;

public static class CBWrapper
{
    public static bool ShouldPauseVOSFX { get; set; }
    public static Func<bool> IsFreeLoopCompleted { get; set; }
    public static Action CustomUnPauseAction;

    //-----------------------------------------------------
    static CBWrapper()
    {
        EngineHost.Resetting += () =>
        {
            ShouldPauseVOSFX = false;
            IsFreeLoopCompleted = null;
            CustomUnPauseAction = null;
        };
    }

    //-----------------------------------------------------
    public static void Initialize(bool isTestMode)
    {
        Debug.Log("CBWrapper: Initialize");
    }

    //-----------------------------------------------------
    public static void ShowInterstitial(string location, int delay, Action onFinished)
    {
        Debug.Log("CBWrapper: no interstitial shown at " + location);
        if (onFinished != null)
        {
            onFinished();
        }
    }

    //-----------------------------------------------------
    public static void TriggerAllLocations()
    {
        Debug.Log("CBWrapper: no ad locations to trigger");
    }
}
