// Stand-in for the maker's ad-mediation helper (AdvertisementHelper): no ad service runs here, so an
// interstitial request is only written to the log.
using UnityEngine;

public static class AdvertisementHelper
{
    //-----------------------------------------------------
    public static void Initialize()
    {
        Debug.Log("AdvertisementHelper: Initialize");
    }

    //-----------------------------------------------------
    public static void ShowInterstitial(string location)
    {
        Debug.Log("AdvertisementHelper: no interstitial shown at " + location);
    }
}
