// Stand-in for Unity's MonoBehaviour: the base of game scripts. Its messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, ...) are found by reflection, private ones included, and
// called by the engine when the object's state changes and by the player loop; it runs coroutines and
// Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;
        internal bool m_BeingDestroyed;

        /// <summary>
        /// Brings the script's messages in line with its state: Awake the first time its object is active,
        /// OnEnable/OnDisable when "active and enabled" changes; deactivation stops its coroutines.
        /// </summary>
        internal void SyncState()
        {
            if (m_Destroyed)
            {
                return;
            }
            bool live = gameObject.activeInHierarchy && !m_BeingDestroyed;
            if (live && !m_Awoken)
            {
                m_Awoken = true;
                World.SendMessageIfPresent(this, "Awake");
                if (m_Destroyed)
                {
                    return;
                }
                live = gameObject.activeInHierarchy && !m_BeingDestroyed;
            }
            bool enabledNow = live && m_Enabled;
            if (enabledNow && !m_EnabledState)
            {
                m_EnabledState = true;
                World.SendMessageIfPresent(this, "OnEnable");
            }
            else if (!enabledNow && m_EnabledState)
            {
                m_EnabledState = false;
                World.SendMessageIfPresent(this, "OnDisable");
            }
            if (!gameObject.activeInHierarchy || m_BeingDestroyed)
            {
                Scheduler.StopAllCoroutines(this);
            }
        }

        internal override void DestroyComponent(bool detach)
        {
            if (m_Destroyed)
            {
                return;
            }
            m_BeingDestroyed = true;
            SyncState();
            if (m_Awoken)
            {
                World.SendMessageIfPresent(this, "OnDestroy");
            }
            Scheduler.StopAllCoroutines(this);
            Scheduler.CancelInvoke(this);
            base.DestroyComponent(detach);
        }

        //------------------------------------------------------------------------------------------------
        // Coroutines

        /// <summary>Starts a coroutine: it runs now up to its first yield, then the player loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            return Scheduler.StartCoroutine(this, routine);
        }

        //------------------------------------------------------------------------------------------------
        // Invoke

        /// <summary>Calls the method of that name (no parameters, any access) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Scheduler.Invoke(this, methodName, time);
        }
    }
}
