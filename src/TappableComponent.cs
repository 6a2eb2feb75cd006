using UnityEngine;

/// <summary>
/// Registers an ITappable owner with the TouchManager: a touch that begins on the owner is a tap, taken
/// when the owner's OnTapped returns true.
/// </summary>
public class TappableComponent : ITouchHandler
{
    private ITappable m_Owner;
    private TouchHandler m_TouchHandler;

    //----------------------------------------------------------------------------------

    public TappableComponent( ITappable owner )
    {
        m_Owner = owner;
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
        m_TouchHandler = new TouchHandler(this, priority, true);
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
        return m_Owner.OnTapped(evt);
    }

    public void FingerMove( TouchEvent evt )
    {
    }

    public void FingerEnd( TouchEvent evt )
    {
    }

    public void FingerCancel( TouchEvent evt )
    {
    }
}
