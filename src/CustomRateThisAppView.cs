using System.Collections.Generic;

/// <summary>
/// Custom rate this app view.
/// </summary>
public class CustomRateThisAppView : RateThisAppView
{
    public UIButton m_RateButton;

    /// <summary>
    /// Raises the view loaded event.
    /// </summary>
    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        // Each load adds another handler to ButtonFiredResponse; this class never removes one.
        base.OnViewLoaded(parameters);

        // Hook up the button responses
        m_RateButton.ButtonFiredResponse += () => RateThisAppManager.Instance.HandleRateItPressed();
    }

    /// <summary>
    /// Raises the focus gain event.
    /// </summary>
    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        // Adjust the media player back to the correct size from the age gate
        GenericFunctions.OnReturnFromRateThisAppAgeGate();
    }
}
