using UnityEngine;

namespace TelraTia.VideoResources
{
    /// <summary>
    /// A YouTubeVideoResource is a VideoResource used to play a YouTube video by its id.
    /// </summary>
    public class YouTubeVideoResource : VideoResource
    {
        [SerializeField]
        protected string m_VideoId;
        /// <summary>Optional YouTube player parameters.</summary>
        [SerializeField]
        protected string m_Parameters;

        public string VideoId { get { return m_VideoId; } }
        public string Parameters { get { return m_Parameters; } }
    }
}
