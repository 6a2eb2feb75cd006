// Stand-in for the maker's data-server client (DataServerClient): there is no server here; starting the
// client is written to the log.
using UnityEngine;

namespace TelraTia.DataServices
{
    public class DataServerClient
    {
        public static DataServerClient Instance { get; } = new DataServerClient();

        //-----------------------------------------------------
        public void Initialize(string appName, string language)
        {
            Debug.Log("DataServerClient: Initialize app=" + appName + " language=" + language);
        }
    }
}
