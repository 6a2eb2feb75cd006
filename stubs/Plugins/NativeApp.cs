// Stand-in for the native app plugin (NativeApp) that passes the URL the app was opened with (a deep
// link) to the game: the host opens the URL, and the listener gets OnOpenUrl(url) by SendMessage.
using UnityEngine;

public static class NativeApp
{
    private static MonoBehaviour m_Listener;

    //-----------------------------------------------------
    static NativeApp()
    {
        EngineHost.Resetting += () => m_Listener = null;
    }

    //-----------------------------------------------------
    public static void SetListener(MonoBehaviour listener)
    {
        m_Listener = listener;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the app is opened with a URL.
    /// </summary>
    public static void OpenUrl(string url)
    {
        if (m_Listener == null)
        {
            Debug.Log("NativeApp: no listener for " + url);
            return;
        }
        m_Listener.gameObject.SendMessage("OnOpenUrl", url);
    }
}
