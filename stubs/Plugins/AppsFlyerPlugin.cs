// Stand-in for the AppsFlyer install-tracking SDK (AppsFlyerPlugin): starting the tracker is written to
// the log, and nothing is sent.
using UnityEngine;

namespace TelraTia.Analytics
{
    public class AppsFlyerPlugin
    {
        public static AppsFlyerPlugin Instance { get; } = new AppsFlyerPlugin();

        //-----------------------------------------------------
        public void Initialize(string appId)
        {
            Debug.Log("AppsFlyer: Initialize appId=" + appId);
        }
    }
}
