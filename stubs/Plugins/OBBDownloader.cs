// Stand-in for the Google Play expansion-file (OBB) downloader: this build carries no expansion file to
// fetch, so a download reports success through its delegate at once.
using System;
using UnityEngine;

namespace TelraTia.Utilities
{
    public class OBBDownloader : StandInSingleton<OBBDownloader>
    {
        public Action m_DownloadSucceeded;
        public Action<string> m_DownloadFailed;

        //-----------------------------------------------------
        public void Init(string publicKey)
        {
            Debug.Log("OBBDownloader: Init");
        }

        //-----------------------------------------------------
        /// <summary>
        /// Nothing is missing on the device, so the download succeeds.
        /// </summary>
        public void DownloadOBB()
        {
            Debug.Log("OBBDownloader: no expansion file to download");
            if (m_DownloadSucceeded != null)
            {
                m_DownloadSucceeded();
            }
        }
    }
}
