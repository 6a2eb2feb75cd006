// Stand-in for the native in-app web view (NativeWebViewManager): nothing is drawn; each URL it is asked
// to show is recorded for the host.
using System.Collections.Generic;
using UnityEngine;

public static class NativeWebViewManager
{
    private static readonly List<string> m_ShownUrls = new List<string>();

    //-----------------------------------------------------
    static NativeWebViewManager()
    {
        EngineHost.Resetting += m_ShownUrls.Clear;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: the URLs shown so far, in order.
    /// </summary>
    public static List<string> ShownUrls
    {
        get { return m_ShownUrls; }
    }

    //-----------------------------------------------------
    public static void NativeWebViewShowView(string url)
    {
        m_ShownUrls.Add(url);
        Debug.Log("NativeWebView: " + url);
    }
}
