// Stand-in for Unity's AudioClip and AudioSource: no sound is made, but a source plays its clip for the
// clip's length at its pitch (in real time, unaffected by Time.timeScale, as Unity's audio is), loops if
// asked; isPlaying follows.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        /// <summary>A clip with no samples that lasts 1 second (the placeholder for missing audio).</summary>
        internal AudioClip()
        {
        }

        /// <summary>Seconds.</summary>
        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;

        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        /// <summary>Playback position in the clip, in seconds.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>True while the clip is sounding (not while paused).</summary>
        public bool isPlaying
        {
            get { return !m_Paused && m_Playing; }
        }

        /// <summary>Plays the clip from the start (nothing without a clip).</summary>
        public void Play()
        {
            m_Paused = false;
            m_Time = 0f;
            m_Playing = m_Clip != null;
        }

        /// <summary>Stops the clip.</summary>
        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Pause()
        {
            m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (m_Paused || !m_Playing)
            {
                return;
            }
            if (m_Clip == null)
            {
                m_Playing = false;
                return;
            }
            m_Time += Time.unscaledDeltaTime * System.Math.Abs(m_Pitch);
            if (m_Time >= m_Clip.length)
            {
                if (m_Loop && m_Clip.length > 0f)
                {
                    m_Time %= m_Clip.length;
                }
                else
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }
    }
}
