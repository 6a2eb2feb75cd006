// Stand-in for the Flurry analytics SDK wrapper (FlurryTracking): starting a session is written to the log,
// and nothing is sent.
using UnityEngine;

namespace TelraTia.Analytics
{
    public class FlurryTracking
    {
        public static FlurryTracking Instance { get; } = new FlurryTracking();

        //-----------------------------------------------------
        public void Initialize(string apiKey)
        {
            Debug.Log("Flurry: Initialize apiKey=" + apiKey);
        }
    }
}
