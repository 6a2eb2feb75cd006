// Stand-in for the maker's native device helpers (Utils): a native popup that the host answers (its
// buttons reach the listener GameObject by SendMessage with the INativePopupListener callbacks), the
// device's free space (a device reading the host sets; roomy by default) and the version label.
using System;
using UnityEngine;

public static class Utils
{
    private const long DEFAULT_FREE_SPACE_MB = 16 * 1024;

    private static string m_PopupTitle;
    private static GameObject m_PopupListener;
    private static bool m_IsPopupShown;

    //-----------------------------------------------------
    static Utils()
    {
        EngineHost.Resetting += () =>
        {
            ClosePopup();
            DeviceFreeSpace = DEFAULT_FREE_SPACE_MB;
        };
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the free space on the device, in megabytes.
    /// </summary>
    public static long DeviceFreeSpace { get; set; } = DEFAULT_FREE_SPACE_MB;

    //-----------------------------------------------------
    /// <summary>
    /// Host: whether a native popup is on screen, and its title.
    /// </summary>
    public static bool IsNativePopupShown
    {
        get { return m_IsPopupShown; }
    }

    public static string NativePopupTitle
    {
        get { return m_PopupTitle; }
    }

    //-----------------------------------------------------
    public static long GetDeviceFreeSpace()
    {
        return DeviceFreeSpace;
    }

    //-----------------------------------------------------
    public static string GetVersionLabelString()
    {
        return "Version " + Application.version;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Shows a native popup with a cancel button (every caller passes no other button); the user's tap is
    /// reported to the listener's INativePopupListener callbacks.
    /// </summary>
    public static void ShowNativePopup(string title, string message, string cancelButton, string otherButton, GameObject listener)
    {
        m_PopupTitle = title;
        m_PopupListener = listener;
        m_IsPopupShown = true;
        Debug.Log("Native popup: " + title + " / " + message);
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the user taps the popup's cancel button (button 0).
    /// </summary>
    public static void PressNativePopupCancel()
    {
        if (!m_IsPopupShown)
        {
            throw new InvalidOperationException("No native popup is shown");
        }

        GameObject listener = m_PopupListener;
        ClosePopup();
        if (listener != null)
        {
            listener.SendMessage("OnNativePopupCancel", "0");
        }
    }

    //-----------------------------------------------------
    private static void ClosePopup()
    {
        m_PopupTitle = null;
        m_PopupListener = null;
        m_IsPopupShown = false;
    }
}
