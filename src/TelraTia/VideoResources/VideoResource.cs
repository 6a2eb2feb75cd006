using UnityEngine;

namespace TelraTia.VideoResources
{
    /// <summary>
    /// A VideoResource is an asset describing a movie for the NativeMoviePlayer: the file it plays, how the
    /// native player shows it (skip and action buttons, native controls, fades, scaling) and the flow action
    /// taken when it is skipped or completes.
    /// </summary>
    public abstract class VideoResource : ScriptableObject
    {
        [SerializeField]
        protected string m_VideoFileName;
        [SerializeField]
        protected string m_OnSkipOrCompleteAction;
        [SerializeField]
        protected NativeMoviePlayer.eScaleType m_ScaleType;

        [SerializeField]
        protected bool m_UseSkipButton = true;
        [SerializeField]
        protected bool m_ShowSkipButtonAtStart;
        [SerializeField]
        protected bool m_IsSkipButtonAlwaysVisible;
        [SerializeField]
        protected bool m_UseFullScreenTransparentSkipButton;
        /// <summary>Seconds from the start of the movie before it can be skipped.</summary>
        [SerializeField]
        protected float m_SkipDelay;

        [SerializeField]
        protected bool m_UseActionButton;
        [SerializeField]
        protected bool m_ShowActionButtonAtStart;
        [SerializeField]
        protected bool m_IsActionButtonAlwaysVisible;

        [SerializeField]
        protected bool m_UseNativeControls;
        [SerializeField]
        protected bool m_ShowNativeControlsAtStart;
        [SerializeField]
        protected bool m_AreNativeControlsAlwaysVisible;

        [SerializeField]
        protected bool m_UseSeparateAudioFile = true;
        [SerializeField]
        protected float m_FadeInDuration;
        [SerializeField]
        protected float m_FadeOutDuration;

        public string VideoFileName { get { return m_VideoFileName; } }
        public string OnSkipOrCompleteAction { get { return m_OnSkipOrCompleteAction; } }
        public NativeMoviePlayer.eScaleType ScaleType { get { return m_ScaleType; } }

        public bool UseSkipButton { get { return m_UseSkipButton; } }
        public bool ShowSkipButtonAtStart { get { return m_ShowSkipButtonAtStart; } }
        public bool IsSkipButtonAlwaysVisible { get { return m_IsSkipButtonAlwaysVisible; } }
        public bool UseFullScreenTransparentSkipButton { get { return m_UseFullScreenTransparentSkipButton; } }
        public float SkipDelay { get { return m_SkipDelay; } }

        public bool UseActionButton { get { return m_UseActionButton; } }
        public bool ShowActionButtonAtStart { get { return m_ShowActionButtonAtStart; } }
        public bool IsActionButtonAlwaysVisible { get { return m_IsActionButtonAlwaysVisible; } }

        public bool UseNativeControls { get { return m_UseNativeControls; } }
        public bool ShowNativeControlsAtStart { get { return m_ShowNativeControlsAtStart; } }
        public bool AreNativeControlsAlwaysVisible { get { return m_AreNativeControlsAlwaysVisible; } }

        public bool UseSeparateAudioFile { get { return m_UseSeparateAudioFile; } }
        public float FadeInDuration { get { return m_FadeInDuration; } }
        public float FadeOutDuration { get { return m_FadeOutDuration; } }

        /// <summary>How many times the movie was watched to its end in this session.</summary>
        public int ViewCount { get; set; }

        /// <summary>The name of the movie's separate audio file, without language or extension: the video's name.</summary>
        protected string GetAudioFileName()
        {
            return m_VideoFileName;
        }
    }
}
