/*
 * Touch-driven object that registers with the touch system on Start and unregisters on destroy. It
 * records each touch's world position and delta time and tells its observers when a touch begins,
 * moves or ends. While draggable, it follows the finger, keeping the offset from the first touch
 * point, and can be locked to one axis. Setting IsActive to false also disables the collider, and
 * inactive objects refuse new touches.
 */
using UnityEngine;

public class TouchableObject : Subject, ITouchable
{
    /// <summary>
    /// Drag constraint: X_ONLY keeps the current y, and Y_ONLY keeps the current x.
    /// </summary>
    public enum eAxis {
        X_AND_Y = 0,
        X_ONLY = 1,
        Y_ONLY = 2
    }

    protected TouchableComponent m_TouchableComponent;
    [SerializeField]
    protected bool m_IsUniqueSelectableObject;
    /// <summary>
    /// Seconds reported by the last move or end event; reset to 0 when a touch begins.
    /// </summary>
    protected float m_DeltaTime;
    [SerializeField]
    protected eAxis m_LockToAxis;
    [SerializeField]
    protected bool m_IsActive = true;
    [SerializeField]
    protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;
    [SerializeField]
    protected bool m_SwallowTouches = true;
    /// <summary>
    /// Object position minus touch point at touch start, added back while dragging so the object
    /// keeps its place relative to the finger.
    /// </summary>
    protected Vector3 m_DraggingOffset = Vector3.zero;
    [SerializeField]
    protected bool m_IsDraggable = true;
    protected Vector3 m_LastTouchWorldPosition = Vector3.zero;
    
    public virtual bool IsActive
    {
        get
        {
            return m_IsActive;
        }
        set
        {
            // Needs a Collider on this object; the inspector value of m_IsActive alone never
            // changes the collider.
            GetComponent<Collider>().enabled = value;
            m_IsActive = value;
        }
    }

    public bool IsUniqueSelectable
    {
        get { 
            return m_IsUniqueSelectableObject;
        }
    }

    public float DeltaTime
    {
        get
        {
            return m_DeltaTime;
        }
    }
	
    public Vector3 LastTouchWorldPosition
    {
        get
        {
            return m_LastTouchWorldPosition;
        }
    }

	public Vector3 DraggingOffset
	{
		get
		{
			return m_DraggingOffset;
		}
	}
    public bool IsDraggable
    {
        get
        {
            return m_IsDraggable;
        }
        set
        {
            m_IsDraggable = value;
        }
    }

    public TouchHandler.Priority TouchPriority
    {
        get
        {
            return m_TouchPriority;
        }
    }

    protected virtual void Start()
    {
        RegisterTouchableComponent();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnregisterTouchableComponent();
    }


    private void RegisterTouchableComponent()
    {
        // Priority and the swallow flag are read only here, so changing those fields after Start
        // leaves this registration as it was.
        m_TouchableComponent = new TouchableComponent(this, true);
        m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowTouches;
    }

    private void UnregisterTouchableComponent()
    {
        // Skips objects destroyed before Start registered them.
        if (m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
            m_TouchableComponent = null;
        }
    }
	
    public virtual bool OnTouchBegan(TouchEvent evt)
    {
        if (!m_IsActive)
        {
            return false;
        }

        Vector3 pos = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));
        // Example: an object at (5,3) touched at (4,1) gets offset (1,2); moving the touch to
        // (6,1) places the object at (7,3).
        m_DraggingOffset = transform.position - new Vector3(pos.x, pos.y, transform.position.z);
        m_DeltaTime = 0;
        m_LastTouchWorldPosition = pos;
        NotifyObservers(TouchableComponent.TouchableComponentState.TouchBegan);

        return true;
    }

    public virtual void OnTouchMoved(TouchEvent evt)
    {
        Vector3 pos = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));

        if (m_IsDraggable)
        {
            // The touch z is replaced by the object's own z, so dragging never changes its depth.
            Vector3 result = new Vector3(pos.x, pos.y, transform.position.z) + m_DraggingOffset;

            if (m_LockToAxis == eAxis.X_ONLY)
            {
                result.y = transform.position.y;
            }
            else if (m_LockToAxis == eAxis.Y_ONLY)
            {
                result.x = transform.position.x;
            }
            transform.position = result;
        }

        // Delta time and last position are recorded even when not draggable, so observers still
        // get touch data.
        m_DeltaTime = evt.deltaTime;
        m_LastTouchWorldPosition = pos;
        NotifyObservers(TouchableComponent.TouchableComponentState.TouchMoved);
    }

    public virtual void OnTouchEnded(TouchEvent evt)
    {
        // The end event leaves LastTouchWorldPosition at the last began or moved point.
        m_DeltaTime = evt.deltaTime;
        NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
    }
}
