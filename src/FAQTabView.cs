using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The FAQ tab of the info menu. Its link (URLLink1, listed in m_SubjectsList) leads out of the app to the
/// FAQ page: offline it shows the no-internet message instead (ShowNoWifiMessagePopUp); a subclass opens the
/// age gate on it, and when the gate returns SUCCESS the page (m_URL1) opens.
/// </summary>
public class FAQTabView : TabView
{
    public UIButton URLLink1;

    [SerializeField]
    protected string m_URL1;

    //----------------------------------------------------------------------------------

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (URLLink1 != null && URLLink1.IsFired(subject, args) && !LandanoInternetReachability.Instance.IsInternetReachable)
        {
            ShowNoWifiMessagePopUp();
        }
    }

    public override void GainFocus(Dictionary<string, object> parameters)
    {
        base.GainFocus(parameters);

        if (parameters.ContainsKey("FROM") && parameters["FROM"].ToString() == "AGE_GATE_POPUP" &&
            parameters.ContainsKey("ACTION") && parameters["ACTION"].ToString() == "SUCCESS" && !string.IsNullOrEmpty(m_URL1))
        {
            Application.OpenURL(m_URL1);
        }
    }

    /// <summary>The link was tapped offline.</summary>
    protected virtual void ShowNoWifiMessagePopUp()
    {
    }
}
