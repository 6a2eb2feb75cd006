using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by the game's screens: hierarchy look-ups, list shuffling, and the popups and store
/// trips, which go through the flow. A message box popup reads its text from the MESSAGE parameter
/// (GameConstants.MESSAGE_BOX_TEXT_KEY) and its title, if any, from TITLE (GameConstants.TITLE_MESSAGE_BOX).
/// </summary>
public static class GenericFunctions
{
    //----------------------------------------------------------------------------------
    #region Hierarchy

    /// <summary>
    /// The first descendant of parent (depth first) with that name; null when there is none.
    /// </summary>
    public static Transform FindChildRecursively(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }

            Transform found = FindChildRecursively(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Puts the object and all its descendants on the named layer.
    /// </summary>
    public static void ChangeLayersRecursively(GameObject gameObject, string layerName)
    {
        TelraTia.Extensions.GameObjectExtensions.ChangeLayersRecursively(gameObject, layerName);
    }

    /// <summary>
    /// Where a point seen by the main camera appears in the GUI camera's world.
    /// </summary>
    public static Vector3 GetGUIPosition(Vector3 worldPosition)
    {
        Vector3 screenPosition = CameraManager.Instance.MainCamera.WorldToScreenPoint(worldPosition);
        return CameraManager.Instance.GUICamera.ScreenToWorldPoint(screenPosition);
    }

    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T swapped = list[i];
            list[i] = list[j];
            list[j] = swapped;
        }
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region Popups

    /// <summary>
    /// The popups that may come up once a game loop is over: the main menu interstitial.
    /// </summary>
    public static void TriggerPopups()
    {
        if (GameConstants.CHARTBOOST_SHOW_INTERSTITIALS)
        {
            CBWrapper.ShowInterstitial(GameConstants.CHARTBOOST_MAIN_MENU.ToString(), 0, null);
        }
    }

    /// <summary>
    /// Opens the message box popup of the flow action with the message (and any more parameters).
    /// </summary>
    public static void ShowMessageBox(string message, string action, Dictionary<string, object> parameters)
    {
        Dictionary<string, object> popupParameters = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
        popupParameters[GameConstants.MESSAGE_BOX_TEXT_KEY] = message;
        FlowManager.Instance.TriggerAction(action, popupParameters);
    }

    /// <summary>
    /// Opens the yes/no message box popup of the flow action; the view beneath regains focus with the answer as ACTION (YES).
    /// </summary>
    public static void ShowYesNoMessageBox(string message, string action)
    {
        ShowMessageBox(message, action, null);
    }

    public static void ShowNoInternetPopup()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters[GameConstants.TITLE_MESSAGE_BOX] = LocalizationManager.Instance.GetLocalizedString(GameConstants.NO_INTERNET_POPUP_TITLE);
        ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(GameConstants.NO_INTERNET_POPUP_MSG), GameConstants.FLOW_GO_TO_MESSAGE_BOX_POPUP, parameters);
    }

    /// <summary>
    /// Shows the device's own popup with the localised texts of the keys; its button reaches the listener.
    /// </summary>
    public static void ShowNativePopup(string titleKey, string messageKey, string buttonKey, GameObject listener)
    {
        LocalizationManager localization = LocalizationManager.Instance;
        Utils.ShowNativePopup(localization.GetLocalizedString(titleKey), localization.GetLocalizedString(messageKey), localization.GetLocalizedString(buttonKey), null, listener);
    }

    /// <summary>
    /// Called when the rate-this-app popup regains focus (back from its age gate). The popup shows no media
    /// player here, so there is nothing to set back to its size.
    /// </summary>
    public static void OnReturnFromRateThisAppAgeGate()
    {
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region Rewards

    /// <summary>
    /// A new gift showing the next reward of a minigame (a Gift, under Prefabs/CollectionSystem/Gifts/): the uber
    /// gift of the minigame's character for an uber achievement, the generic gift otherwise, the trophy when no
    /// achievement is left. isInUI puts it on the UI layer. Null when the prefab is missing.
    /// </summary>
    public static Transform FetchProperGiftForMinigame(CustomAchievement achievement, GameEnums.eMinigames minigame, bool isInUI)
    {
        string giftName = "Trophy";
        if (achievement != null)
        {
            giftName = achievement.IsUber ? TelraTia.Extensions.EnumExtensions.EnumToAssetName(GameConstants.MINIGAME_TO_CHARACTERS[minigame].ToString()) + "UberGift" : "GenericGift";
        }

        Transform prefab = Resources.Load<Transform>("Prefabs/CollectionSystem/Gifts/" + giftName);
        if (prefab == null)
        {
            Debug.LogError("GenericFunctions: no gift prefab " + giftName + ".");
            return null;
        }

        Transform gift = Object.Instantiate(prefab);
        if (isInUI)
        {
            ChangeLayersRecursively(gift.gameObject, "UI");
        }
        return gift;
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region Store

    /// <summary>
    /// Whether the player has bought a pack of the store.
    /// </summary>
    public static bool IsPaidUser()
    {
        foreach (string product in InAppStore.Instance.StoreProducts.Keys)
        {
            if (LockableItem.IsPackUnlocked(product))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the info menu over the current view (so that it closes back to it, as after a purchase) on its
    /// store tab, with the pack to show. hideTopBar gives it the popup look (InfoView's IS_POPUP_KEY: a close
    /// button in place of the home button); fromMainMenu tells it where it was opened from. The VO of
    /// audioKey, if any, plays.
    /// </summary>
    public static void GoToStore(string pack = null, string audioKey = null, bool hideTopBar = false, bool fromMainMenu = true)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters[InfoView.GO_TO_TAB_KEY] = InfoView.STORE_SCENE;

        if (pack != null)
        {
            parameters[GameConstants.STORE_PACK_MINIGAME_KEY] = pack;
        }

        if (hideTopBar)
        {
            parameters[InfoView.IS_POPUP_KEY] = true;
        }

        if (fromMainMenu)
        {
            parameters[InfoView.FROM_MAIN_MENU_KEY] = true;
        }

        if (!string.IsNullOrEmpty(audioKey))
        {
            VOController.Instance.PlayVO(new VOController.sVOInfo(audioKey, false, true));
        }

        FlowManager.Instance.TriggerAction(GameConstants.FLOW_GO_TO_INFO_MENU_POPUP, parameters);
    }

    #endregion
}
