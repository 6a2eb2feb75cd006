// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): no ad is ever shown here, so no video
// event is raised; named locations are kept as plain values.
using System;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        /// <summary>Never raised: no video is shown, so no handler is kept.</summary>
        public static event Action<CBLocation> willDisplayVideo { add { } remove { } }
    }

    public class CBLocation
    {
        private readonly string m_Name;

        //-----------------------------------------------------
        private CBLocation(string name)
        {
            m_Name = name;
        }

        //-----------------------------------------------------
        public static CBLocation locationFromName(string name)
        {
            return new CBLocation(name);
        }

        //-----------------------------------------------------
        public override string ToString()
        {
            return m_Name;
        }
    }
}
