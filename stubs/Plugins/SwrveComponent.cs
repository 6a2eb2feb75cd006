// Stand-in for the Swrve analytics and A/B-testing SDK (SwrveComponent): starting it is written to the log,
// and nothing is sent or fetched.
using UnityEngine;

namespace TelraTia.Analytics
{
    public class SwrveComponent
    {
        public static SwrveComponent Instance { get; } = new SwrveComponent();

        //-----------------------------------------------------
        public void Initialize()
        {
            Debug.Log("Swrve: Initialize");
        }
    }
}
