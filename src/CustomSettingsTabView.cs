using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Override view for SettingsTabView
/// </summary>
public class CustomSettingsTabView : SettingsTabView
{
    //string key for the reset message box popup action
    public const string MESSAGE_BOX_POPUP_KEY = "GO_TO_RESET_MESSAGE_BOX_POPUP";

    //string key for the reset message box view
    public const string MESSAGE_BOX_POPUP_VIEW_KEY = "RESET_MESSAGE_BOX";

    //string key for the yes action
    public const string YES_ACTION_KEY = "YES";

    [SerializeField]
    PromoToggleSettings m_PromoToggleSettings;

    public UIButton m_ResetGameButton;

    #region MonoBehaviour Callbacks
    void OnEnable()
    {
        //register our callbacks
        if (!InAppStore.IsInstanceNull)
        {
            // Subscribing here and removing in OnDisable keeps a single handler. Re-enabling the
            // view does not stack duplicate restore callbacks.
            InAppStore.Instance.m_RestoreSucceeded += OnRestoreSuccess;
        }
    }

    void OnDisable()
    {
        //unregister our callbacks
        if (!InAppStore.IsInstanceNull)
        {
            InAppStore.Instance.m_RestoreSucceeded -= OnRestoreSuccess;
        }
    }
    #endregion

    #region View Callbacks
    /// <summary>
    /// Callback issued when view regains focus.
    /// </summary>
    public override void OnFocusGain()
    {
        base.OnFocusGain();

        // The reset runs only when focus returns from the reset popup and its last action was YES.
        // Any other return path leaves the save data untouched.
        if (FlowManager.Instance.FromViewKey == MESSAGE_BOX_POPUP_VIEW_KEY &&
            FlowManager.Instance.PreviousActionKey == YES_ACTION_KEY)
        {
            //if we're coming back from our desired popup view, reset everything
            AchievementManager.Instance.ResetAchievements();
            SaveManager.Instance.ResetFTUXSaveData();
            SaveManager.Instance.ClearPuppetCustomization();
        }
    }
    #endregion

    /// <summary>
    /// Reset Game
    /// </summary>
    protected virtual void HandleResetGamePressed()
    {
        //popup "are you sure" message box
        GenericFunctions.ShowYesNoMessageBox(LocalizationManager.Instance.GetLocalizedString("RESET_ALL_CONFIRM_MSG"), MESSAGE_BOX_POPUP_KEY);
    }

    #region BaseSettingsTabView
    /// <summary>
    /// Callback issued when rate this app button is clicked.
    /// </summary>
    protected override void HandleRateThisAppPressed()
    {
        // Rating needs the network, so an offline user gets the no-internet popup instead.
        if (LandanoInternetReachability.Instance.IsInternetReachable == true)
        {
            RateThisAppManager.Instance.HandleRateItPressed();
        }
        else
        {
            GenericFunctions.ShowNoInternetPopup();
        }
    }
    #endregion

    #region IStoreRestore
    /// <summary>
    /// Callback for when a restore purchases request has returned successfully
    /// </summary>
	/// <param name="restoredProductNames">A list of successfully restored products, by product name</param>
    void OnRestoreSuccess(List<string> restoredProductNames)
    {
        // An empty restore list leaves the promo toggle as it is. The null check covers an
        // unassigned toggle reference.
        if (restoredProductNames.Count > 0 && m_PromoToggleSettings != null)
        {
            m_PromoToggleSettings.gameObject.SetActive(true);
        }
    }
    #endregion

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (subject is UIButton)
        {
            if ((subject as UIButton).IsFired(subject, args))
            {
                // Only the reset button is handled here. Other buttons are left to the base
                // OnNotify called above.
                if (subject == m_ResetGameButton)
                {
                    HandleResetGamePressed();
                }
            }
        }
    }
}
