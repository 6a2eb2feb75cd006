using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that shares the app by email. Its fire opens the age gate (the mail app is outside the app);
/// the view that hears it sends the email (SendEmail) once the gate returns SUCCESS.
/// </summary>
public class EmailButton : UIButton
{
    [SerializeField]
    protected string m_EmailAddress;
    [SerializeField]
    protected string m_Subject;
    [SerializeField]
    protected string m_Body;

    public override void OnButtonFire()
    {
        base.OnButtonFire();

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters[CustomMultiplicationAgeGateView.IS_LEAVING_APP_KEY] = true;
        FlowManager.Instance.TriggerAction(GameConstants.AGE_GATE_POPUP_KEY, parameters);
    }

    /// <summary>Opens the device's mail app on the email.</summary>
    public void SendEmail()
    {
        Application.OpenURL("mailto:" + m_EmailAddress + "?subject=" + Uri.EscapeDataString(m_Subject ?? string.Empty) + "&body=" + Uri.EscapeDataString(m_Body ?? string.Empty));
    }
}
