using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One registration with the TouchManager: hands the touches it takes on to its receiver (a TouchableComponent
/// or a TappableComponent) and keeps the fingers it holds. Its owner takes a touch that hits the owner's
/// collider through the camera that renders the owner's layer; an owner without a collider takes every touch.
/// </summary>
public class TouchHandler : ITouchHandler
{
    /// <summary>The order in which handlers are offered a touch: the highest first.</summary>
    public enum Priority
    {
        Lowest,
        Medium,
        High,
        Interface6
    }

    /// <summary>A touch this handler takes is offered to no handler after it.</summary>
    public bool m_swallowsTouches;
    /// <summary>The handler may hold several fingers at once (otherwise a second finger passes it by).</summary>
    public bool m_HandleMultipleTouch;
    /// <summary>A new finger that lands on the owner cancels the fingers the handler already holds.</summary>
    public bool m_CancelPreviousTouches;

    private ITouchHandler m_Receiver;
    private Priority m_Priority;
    private bool m_UseCollider;
    private List<int> m_Fingers = new List<int>();

    //----------------------------------------------------------------------------------

    public TouchHandler( ITouchHandler receiver, Priority priority, bool useCollider )
    {
        m_Receiver = receiver;
        m_Priority = priority;
        m_UseCollider = useCollider;
    }

    public Priority TouchPriority
    {
        get { return m_Priority; }
    }

    public GameObject Owner
    {
        get { return m_Receiver.Owner; }
    }

    /// <summary>Whether the owner still exists and is active.</summary>
    public bool IsLive
    {
        get
        {
            GameObject owner = Owner;
            return owner != null && owner.activeInHierarchy;
        }
    }

    public bool IsHolding( int fingerId )
    {
        return m_Fingers.Contains(fingerId);
    }

    //----------------------------------------------------------------------------------

    public bool FingerBegin( TouchEvent evt )
    {
        return m_Receiver.FingerBegin(evt);
    }

    public void FingerMove( TouchEvent evt )
    {
        m_Receiver.FingerMove(evt);
    }

    public void FingerEnd( TouchEvent evt )
    {
        m_Fingers.Remove(evt.fingerId);
        m_Receiver.FingerEnd(evt);
    }

    public void FingerCancel( TouchEvent evt )
    {
        m_Fingers.Remove(evt.fingerId);
        m_Receiver.FingerCancel(evt);
    }

    /// <summary>Cancels every finger the handler holds: its receiver gets FingerCancel for each.</summary>
    public void CancelAllTouches()
    {
        foreach (int fingerId in m_Fingers.ToArray())
        {
            FingerCancel(new TouchEvent { fingerId = fingerId, phase = TouchPhase.Canceled });
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>Offers a began touch: the handler holds the finger when its receiver takes it.</summary>
    public bool TakeTouch( TouchEvent evt )
    {
        if (m_Fingers.Count > 0)
        {
            if (!m_HandleMultipleTouch)
            {
                return false;
            }
            if (m_CancelPreviousTouches && Hits(evt.position))
            {
                CancelAllTouches();
            }
        }

        if (!Hits(evt.position) || !FingerBegin(evt))
        {
            return false;
        }

        m_Fingers.Add(evt.fingerId);
        return true;
    }

    /// <summary>Forgets the held fingers without telling the receiver (the handler is unregistered).</summary>
    public void DropTouches()
    {
        m_Fingers.Clear();
    }

    /// <summary>
    /// Whether a screen position lies on the owner's collider (BoxCollider or Collider2D), seen through the
    /// camera that renders the owner's layer. An owner without a collider, or a handler that does not use
    /// colliders, is hit everywhere.
    /// </summary>
    public bool Hits( Vector2 screenPosition )
    {
        GameObject owner = Owner;
        if (owner == null)
        {
            return false;
        }

        Collider collider = owner.GetComponent<Collider>();
        Collider2D collider2D = owner.GetComponent<Collider2D>();
        if (!m_UseCollider || (collider == null && collider2D == null))
        {
            return true;
        }

        Camera camera = CameraManager.Instance.GetCameraForLayer(owner.layer);
        if (camera == null)
        {
            return false;
        }

        Vector3 world = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
        if (collider2D != null && collider2D.OverlapPoint(world))
        {
            return true;
        }
        if (collider != null && collider.enabled && owner.activeInHierarchy)
        {
            Bounds bounds = collider.bounds;
            return world.x >= bounds.min.x && world.x <= bounds.max.x && world.y >= bounds.min.y && world.y <= bounds.max.y;
        }
        return false;
    }
}
