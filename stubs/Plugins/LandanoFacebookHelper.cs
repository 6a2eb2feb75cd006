// Stand-in for the maker's Facebook SDK helper (LandanoFacebookHelper): starting the SDK is written to the
// log; nothing is sent.
using UnityEngine;

public static class LandanoFacebookHelper
{
    //-----------------------------------------------------
    public static void Initialize(string appId, string urlSchemeSuffix)
    {
        Debug.Log("Facebook: Initialize appId=" + appId);
    }
}
