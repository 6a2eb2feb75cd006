using UnityEngine;

/// <summary>
/// Registers an ITouchable owner with the TouchManager and hands it the touches its handler takes:
/// began, moved and ended. A cancelled touch reaches the owner's OnTouchEnded with the state TouchCancel.
/// </summary>
public class TouchableComponent : ITouchHandler
{
    public enum TouchableComponentState
    {
        TouchBegan,
        TouchMoved,
        TouchEnded,
        TouchCancel
    }

    /// <summary>The last touch event handed to the owner.</summary>
    public TouchableComponentState m_TouchComponentState;

    private ITouchable m_Owner;
    private bool m_UseCollider;
    private TouchHandler m_TouchHandler;

    //----------------------------------------------------------------------------------

    /// <param name="owner">The MonoBehaviour that receives the touches.</param>
    /// <param name="useCollider">True: only touches on the owner's collider (if it has one) are taken.</param>
    public TouchableComponent( ITouchable owner, bool useCollider )
    {
        m_Owner = owner;
        m_UseCollider = useCollider;
    }

    public GameObject Owner
    {
        get
        {
            Component component = m_Owner as Component;
            return component != null ? component.gameObject : null;
        }
    }

    public void RegisterTouchComponent( TouchHandler.Priority priority )
    {
        UnregisterTouchComponent();
        m_TouchHandler = new TouchHandler(this, priority, m_UseCollider);
        TouchManager.Instance.AddHandler(m_TouchHandler);
    }

    public void UnregisterTouchComponent()
    {
        if (m_TouchHandler != null && !TouchManager.IsInstanceNull)
        {
            TouchManager.Instance.RemoveHandler(m_TouchHandler);
        }
        m_TouchHandler = null;
    }

    public TouchHandler getTouchHandler()
    {
        return m_TouchHandler;
    }

    //----------------------------------------------------------------------------------

    public bool FingerBegin( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchBegan;
        return m_Owner.OnTouchBegan(evt);
    }

    public void FingerMove( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchMoved;
        m_Owner.OnTouchMoved(evt);
    }

    public void FingerEnd( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchEnded;
        m_Owner.OnTouchEnded(evt);
    }

    public void FingerCancel( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchCancel;
        m_Owner.OnTouchEnded(evt);
    }
}
