// Stand-in for Unity's Screen: a screen of the size the host sets (1024 x 768 at 132 dpi by default).
namespace UnityEngine
{
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public static class Screen
    {
        /// <summary>(Host-settable) Width in pixels.</summary>
        public static int width { get; set; } = 1024;

        /// <summary>(Host-settable) Height in pixels.</summary>
        public static int height { get; set; } = 768;

        /// <summary>(Host-settable) Dots per inch.</summary>
        public static float dpi { get; set; } = 132f;

        internal static void Reset()
        {
            width = 1024;
            height = 768;
            dpi = 132f;
        }
    }
}
