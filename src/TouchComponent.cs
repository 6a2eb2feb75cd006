using UnityEngine;

/// <summary>
/// The part TouchableComponent and TappableComponent share: registers an owner's handler with the
/// TouchManager. Subclasses hand the touches the handler takes on to their owner.
/// </summary>
public abstract class TouchComponent : ITouchHandler
{
    private object m_OwnerObject;
    private bool m_UseCollider;
    private TouchHandler m_TouchHandler;

    //----------------------------------------------------------------------------------

    /// <param name="owner">The MonoBehaviour that receives the touches.</param>
    /// <param name="useCollider">True: only touches on the owner's collider (if it has one) are taken.</param>
    protected TouchComponent( object owner, bool useCollider )
    {
        m_OwnerObject = owner;
        m_UseCollider = useCollider;
    }

    public GameObject Owner
    {
        get
        {
            Component component = m_OwnerObject as Component;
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

    public abstract bool FingerBegin( TouchEvent evt );

    public virtual void FingerMove( TouchEvent evt )
    {
    }

    public virtual void FingerEnd( TouchEvent evt )
    {
    }

    public virtual void FingerCancel( TouchEvent evt )
    {
    }
}
