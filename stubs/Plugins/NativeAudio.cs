// Stand-in for the native audio plugin (NativeAudio): there is no native audio layer to start here.
using UnityEngine;

namespace TelraTia.Utilities
{
    public static class NativeAudio
    {
        //-----------------------------------------------------
        public static void Init()
        {
            Debug.Log("NativeAudio: Init");
        }
    }
}
