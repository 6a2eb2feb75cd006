using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the engine's touches each frame and hands them to the registered TouchHandlers. A began touch is
/// offered to the handlers from the highest priority down (among equal priorities the latest registered
/// first) until one that swallows touches takes it; its moves and end go to the handlers that took it.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
    private List<TouchHandler> m_Handlers = new List<TouchHandler>();
    private bool m_IsHandlingTouches = true;

    //----------------------------------------------------------------------------------

    /// <summary>While false no touch is handed on; turning it off cancels the touches in progress.</summary>
    public bool IsHandlingTouches
    {
        get { return m_IsHandlingTouches; }
        set
        {
            m_IsHandlingTouches = value;
            if (!m_IsHandlingTouches)
            {
                CancelAllTouches();
            }
        }
    }

    public void AddHandler( TouchHandler handler )
    {
        int index = 0;
        while (index < m_Handlers.Count && m_Handlers[index].TouchPriority > handler.TouchPriority)
        {
            index++;
        }
        m_Handlers.Insert(index, handler);
    }

    public void RemoveHandler( TouchHandler handler )
    {
        handler.DropTouches();
        m_Handlers.Remove(handler);
    }

    /// <summary>Cancels every touch in progress.</summary>
    public void CancelAllTouches()
    {
        foreach (TouchHandler handler in m_Handlers.ToArray())
        {
            handler.CancelAllTouches();
        }
    }

    //----------------------------------------------------------------------------------

    protected void Update()
    {
        if (!m_IsHandlingTouches)
        {
            return;
        }

        m_Handlers.RemoveAll(handler => handler.Owner == null);

        foreach (Touch touch in Input.touches)
        {
            TouchEvent evt = new TouchEvent();
            evt.fingerId = touch.fingerId;
            evt.position = touch.position;
            evt.deltaPosition = touch.deltaPosition;
            evt.deltaTime = Time.deltaTime;
            evt.tapCount = touch.tapCount;
            evt.phase = touch.phase;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    Begin(evt);
                    break;
                case TouchPhase.Moved:
                    foreach (TouchHandler handler in Holders(evt.fingerId))
                    {
                        handler.FingerMove(evt);
                    }
                    break;
                case TouchPhase.Ended:
                    foreach (TouchHandler handler in Holders(evt.fingerId))
                    {
                        handler.FingerEnd(evt);
                    }
                    break;
                case TouchPhase.Canceled:
                    foreach (TouchHandler handler in Holders(evt.fingerId))
                    {
                        handler.FingerCancel(evt);
                    }
                    break;
            }
        }
    }

    private void Begin( TouchEvent evt )
    {
        foreach (TouchHandler handler in m_Handlers.ToArray())
        {
            if (!m_IsHandlingTouches)
            {
                return;
            }
            if (m_Handlers.Contains(handler) && handler.IsLive && handler.TakeTouch(evt) && handler.m_swallowsTouches)
            {
                return;
            }
        }
    }

    private List<TouchHandler> Holders( int fingerId )
    {
        return m_Handlers.FindAll(handler => handler.IsHolding(fingerId));
    }
}
