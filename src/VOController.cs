using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the voice-overs one at a time through the AudioManager, and calls each VO's callback when it ends.
/// While a VO plays, a forced VO interrupts it (the interrupted VO's callback is called), a queued VO waits
/// for the ones before it, and any other VO is skipped (its callback is called at once).
/// </summary>
public class VOController : SingletonComponent<VOController>
{
    public delegate void OnQueuedVOEnded();

    /// <summary>
    /// A voice-over: its path (key) and how it plays when another VO is playing.
    /// </summary>
    public struct sVOInfo
    {
        public string m_VOPath;
        public bool m_IsQueued;
        public bool m_IsForced;
        public float m_PromptTime;
        public string m_AnimationName;

        public sVOInfo(string voPath, bool isQueued, bool isForced = false)
        {
            m_VOPath = voPath;
            m_IsQueued = isQueued;
            m_IsForced = isForced;
            m_PromptTime = 0f;
            m_AnimationName = string.Empty;
        }
    }

    private struct sPendingVO
    {
        public sVOInfo m_Info;
        public OnQueuedVOEnded m_OnDone;
    }

    private readonly List<sPendingVO> m_Queue = new List<sPendingVO>();
    private bool m_IsPlaying;
    private OnQueuedVOEnded m_OnCurrentVOEnded;

    //----------------------------------------------------------------------------------

    /// <summary>
    /// Plays the VO now, or after the VOs before it when it (or this call) is queued; onDone is called when it ends.
    /// </summary>
    public void PlayVO(sVOInfo vo, OnQueuedVOEnded onDone = null, bool queue = false)
    {
        if (!m_IsPlaying)
        {
            Play(vo, onDone);
        }
        else if (vo.m_IsForced)
        {
            OnQueuedVOEnded interrupted = m_OnCurrentVOEnded;
            Play(vo, onDone);

            if (interrupted != null)
            {
                interrupted();
            }
        }
        else if (queue || vo.m_IsQueued)
        {
            sPendingVO pending = new sPendingVO();
            pending.m_Info = vo;
            pending.m_OnDone = onDone;
            m_Queue.Add(pending);
        }
        else if (onDone != null)
        {
            onDone();
        }
    }

    public void PlayRandomVO(List<sVOInfo> vos)
    {
        PlayVO(vos[Random.Range(0, vos.Count)]);
    }

    public void PlayRandomVOWithCallback(sVOInfo[] vos, OnQueuedVOEnded onDone)
    {
        PlayVO(vos[Random.Range(0, vos.Length)], onDone);
    }

    /// <summary>
    /// Stops the VO playing, and the queued ones unless clearQueue is false (the next queued one then
    /// plays). Unless dropCallback is false, the stopped VO's callback is not called.
    /// </summary>
    public void StopVO(bool clearQueue = true, bool dropCallback = true)
    {
        if (clearQueue)
        {
            m_Queue.Clear();
        }

        if (m_IsPlaying)
        {
            AudioManager.Instance.StopVO();
            if (dropCallback)
            {
                m_OnCurrentVOEnded = null;
            }
            OnVOEnded();
        }
    }

    //----------------------------------------------------------------------------------

    private void Play(sVOInfo vo, OnQueuedVOEnded onDone)
    {
        m_IsPlaying = true;
        m_OnCurrentVOEnded = onDone;
        AudioManager.Instance.PlayVO(vo.m_VOPath);
    }

    private void Update()
    {
        if (m_IsPlaying && !AudioManager.Instance.IsVOPlaying)
        {
            OnVOEnded();
        }
    }

    /// <summary>
    /// Starts the next queued VO, then calls back the one that ended.
    /// </summary>
    private void OnVOEnded()
    {
        OnQueuedVOEnded onDone = m_OnCurrentVOEnded;
        m_IsPlaying = false;
        m_OnCurrentVOEnded = null;

        if (m_Queue.Count > 0)
        {
            sPendingVO next = m_Queue[0];
            m_Queue.RemoveAt(0);
            Play(next.m_Info, next.m_OnDone);
        }

        if (onDone != null)
        {
            onDone();
        }
    }
}
