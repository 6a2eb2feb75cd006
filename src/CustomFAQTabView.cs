/// <summary>
/// Custom FAQTab view.
/// </summary>
public class CustomFAQTabView : FAQTabView
{
    // ////////////////////////////////////////////
    // IObserver interface
    // ////////////////////////////////////////////

    /// <summary>
    /// Raises the notify event.
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <param name="args">Arguments.</param>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // With no internet, link presses are ignored; base handling has already run above, so only
        // the age gate trigger is skipped.
        if(!LandanoInternetReachability.Instance.IsInternetReachable)
        {
            return;
        }

        // Buttons
        if (subject is UIButton)
        {
            // Link 1
            if (URLLink1 != null && URLLink1.IsFired(subject, args))
            {
                // Change the View
                FlowManager.Instance.TriggerAction("OPEN_AGE_GATE");
            }
        }
    }

    /// <summary>
    /// Shows the no wifi message PopUp.
    /// </summary>
    protected override void ShowNoWifiMessagePopUp()
    {
        base.ShowNoWifiMessagePopUp();

        // Shows the shared no-internet popup after the base popup logic.
        GenericFunctions.ShowNoInternetPopup();
    }
}
