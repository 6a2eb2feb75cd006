// Stand-in for Unity's SystemInfo: describes the stand-in device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "Engine Stand-in Device"; } }
    }
}
