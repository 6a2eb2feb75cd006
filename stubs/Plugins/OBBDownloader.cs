// Stand-in for the Google Play expansion-file (OBB) downloader: this build carries no expansion file to
// fetch, so a download reports success through its delegate at once, unless the host makes it fail.
using System;
using UnityEngine;

namespace TelraTia.Utilities
{
    public class OBBDownloader : StandInSingleton<OBBDownloader>
    {
        public Action m_DownloadSucceeded;
        public Action<string> m_DownloadFailed;

        /// <summary>
        /// Host: why the download fails (no network, no storage space...); null, the default, lets it succeed.
        /// </summary>
        public string FailureReason { get; set; }

        //-----------------------------------------------------
        public void Init(string publicKey)
        {
            Debug.Log("OBBDownloader: Init");
        }

        //-----------------------------------------------------
        /// <summary>
        /// Nothing is missing on the device, so the download succeeds (or fails for the host's reason).
        /// </summary>
        public void DownloadOBB()
        {
            if (FailureReason != null)
            {
                if (m_DownloadFailed != null)
                {
                    m_DownloadFailed(FailureReason);
                }
                return;
            }
            Debug.Log("OBBDownloader: no expansion file to download");
            if (m_DownloadSucceeded != null)
            {
                m_DownloadSucceeded();
            }
        }
    }
}
