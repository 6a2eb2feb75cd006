// Stand-in for the rate-this-app SDK (RateThisAppManager): the SDK's own moment to ask for a rating comes
// from the host (Trigger), which raises OnTriggered; "rate it" opens the app's store page by
// Application.OpenURL.
using System;
using UnityEngine;

public class RateThisAppManager : StandInSingleton<RateThisAppManager>
{
    private string m_BundleId;

    public event Action OnTriggered;

    //-----------------------------------------------------
    public void Initialize(string bundleId)
    {
        m_BundleId = bundleId;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the SDK decides that now is the time to ask the user for a rating.
    /// </summary>
    public void Trigger()
    {
        if (OnTriggered != null)
        {
            OnTriggered();
        }
    }

    //-----------------------------------------------------
    public void HandleRateItPressed()
    {
        Application.OpenURL("market://details?id=" + m_BundleId);
    }
}
