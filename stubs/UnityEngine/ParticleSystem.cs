// Stand-in for Unity's ParticleSystem: no particles are drawn, but the system's life is timed in the
// player loop: after Play it emits for its duration (forever when looping, until Stop), and stays alive
// until the last particle's lifetime is over. Play/Stop/IsAlive act on child systems too unless told not to.

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private float m_StartLifetime = 5f;

        /// <summary>Emitting, or with particles still alive.</summary>
        private bool m_Playing;
        private bool m_Emitting;
        private float m_Time;
        private float m_LastEmitTime;

        /// <summary>Neither emitting nor with particles alive.</summary>
        public bool isStopped
        {
            get { return !m_Playing; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.m_Emitting)
                {
                    system.m_Time = 0f;
                }
                system.m_Playing = true;
                system.m_Emitting = true;
            }
        }

        /// <summary>Stops emitting; the particles already out live on for their lifetime.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.m_Emitting)
                {
                    system.m_Emitting = false;
                    system.m_LastEmitTime = system.m_Time;
                }
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.m_Playing)
                {
                    return true;
                }
            }
            return false;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!m_Playing)
            {
                return;
            }
            m_Time += deltaTime;
            if (m_Emitting && !m_Looping && m_Time >= m_Duration)
            {
                m_Emitting = false;
                m_LastEmitTime = m_Duration;
            }
            if (!m_Emitting && m_Time >= m_LastEmitTime + m_StartLifetime)
            {
                m_Playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
    }
}
