using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A sprite animation: the frames (an atlas sprite each, some triggering a frame event) played at FPS.
/// The AlriLixAnimationBehaviours step through it by its wrap mode.
/// </summary>
[System.Serializable]
public class AlriLixAnimationClip
{
    public enum eWrapMode
    {
        LOOP,
        PING_PONG,
        PING_PONG_ONCE,
        ONCE,
        SINGLE
    }

    /// <summary>One frame of a clip.</summary>
    [System.Serializable]
    public class Frame
    {
        public AlriLixAtlasData SpriteAtlas;
        public int SpriteId;
        public bool TriggerEvent;
    }

    [SerializeField] protected List<Frame> m_ClipFrames = new List<Frame>();
    [SerializeField] protected float m_FPS = 30f;

    public List<Frame> ClipFrames
    {
        get { return m_ClipFrames; }
    }

    public float FPS
    {
        get { return m_FPS; }
    }
}
