using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lets the fingers move and resize an item: one finger drags it, two fingers pinch its scale. The item is
/// touched on its collider (through the camera that renders its layer); observers get its TouchStates.
/// </summary>
public class TransformableController : Subject, ITouchable
{
    /// <remarks>
    /// The values line up with ButtonComponent.ButtonState (Down, Up, Cancel, Fire): PhotoTakingManager reads a
    /// pose toggle button's fire as DRAG.
    /// </remarks>
    public enum TouchStates
    {
        TOUCH_BEGAN = 1,
        TOUCH_ENDED = 2,
        PINCH = 3,
        DRAG = 4
    }

    public AudioClip m_SFXTouchBegin;
    public AudioClip m_SFXTouchEnd;
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;

    protected bool m_IsEnabled;

    private TouchableComponent m_TouchableComponent;

    private Dictionary<int, Vector2> m_Fingers = new Dictionary<int, Vector2>();
    private Vector3 m_DragOffset;
    private float m_PinchStartDistance;
    private Vector3 m_PinchStartScale;

    //----------------------------------------------------------------------------------

    protected virtual void Awake()
    {
        m_TouchableComponent = new TouchableComponent(this, true);
        UpdateTouchHandlerProperties();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
            m_TouchableComponent = null;
        }
    }

    private void OnEnable()
    {
        m_IsEnabled = true;
    }

    private void OnDisable()
    {
        m_IsEnabled = false;
    }

    /// <summary>Registers the touch handler again with m_TouchPriority (two fingers at once, swallowing the touches it takes).</summary>
    public void UpdateTouchHandlerProperties()
    {
        m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = true;
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
        m_Fingers.Clear();
    }

    //----------------------------------------------------------------------------------

    public virtual bool OnTouchBegan(TouchEvent evt)
    {
        if (!m_IsEnabled || m_Fingers.Count >= 2)
        {
            return false;
        }

        m_Fingers[evt.fingerId] = evt.position;

        if (m_Fingers.Count == 1)
        {
            StartDrag(evt.position);

            if (m_SFXTouchBegin != null)
            {
                AudioManager.Instance.PlaySFX(m_SFXTouchBegin);
            }
            NotifyObservers(TouchStates.TOUCH_BEGAN);
        }
        else
        {
            m_PinchStartDistance = FingerDistance();
            m_PinchStartScale = transform.localScale;
        }

        return true;
    }

    public virtual void OnTouchMoved(TouchEvent evt)
    {
        if (!m_Fingers.ContainsKey(evt.fingerId))
        {
            return;
        }

        m_Fingers[evt.fingerId] = evt.position;

        if (m_Fingers.Count == 1)
        {
            Vector3 world = ToWorld(evt.position);
            transform.position = new Vector3(world.x + m_DragOffset.x, world.y + m_DragOffset.y, transform.position.z);
            NotifyObservers(TouchStates.DRAG);
        }
        else if (m_PinchStartDistance > 0f)
        {
            float ratio = FingerDistance() / m_PinchStartDistance;
            transform.localScale = new Vector3(m_PinchStartScale.x * ratio, m_PinchStartScale.y * ratio, m_PinchStartScale.z);
            NotifyObservers(TouchStates.PINCH);
        }
    }

    public virtual void OnTouchEnded(TouchEvent evt)
    {
        if (!m_Fingers.Remove(evt.fingerId))
        {
            return;
        }

        if (m_Fingers.Count == 1)
        {
            foreach (Vector2 position in m_Fingers.Values)
            {
                StartDrag(position);
            }
        }
        else if (m_Fingers.Count == 0)
        {
            if (m_SFXTouchEnd != null)
            {
                AudioManager.Instance.PlaySFX(m_SFXTouchEnd);
            }
            NotifyObservers(TouchStates.TOUCH_ENDED);
        }
    }

    //----------------------------------------------------------------------------------

    private void StartDrag(Vector2 screenPosition)
    {
        Vector3 world = ToWorld(screenPosition);
        m_DragOffset = transform.position - new Vector3(world.x, world.y, transform.position.z);
    }

    private Vector3 ToWorld(Vector2 screenPosition)
    {
        Camera camera = CameraManager.Instance.GetCameraForLayer(gameObject.layer);
        return camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
    }

    private float FingerDistance()
    {
        List<Vector2> positions = new List<Vector2>(m_Fingers.Values);
        return Vector2.Distance(positions[0], positions[1]);
    }
}
