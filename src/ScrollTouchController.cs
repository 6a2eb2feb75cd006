using UnityEngine;

/// <summary>
/// The touch area of a ScrollItemController (the collider of its object; without one, the whole screen). It takes
/// the touches that begin on it and hands them to the controller's ScrollBehaviour: a touch that moves scrolls the
/// list. DragPositionOffSet is the finger's world position.
/// </summary>
public class ScrollTouchController : MonoBehaviour, ITouchable
{
	public enum TouchSubStates
	{
		NoTouch,
		TouchScroll
	}

	private ScrollItemController m_ScrollController;
	private TouchableComponent m_TouchableComponent;
	private Vector3 m_DragPositionOffSet;
	private TouchSubStates m_TouchSubState;

	//----------------------------------------------------------------------------------

	public Vector3 DragPositionOffSet
	{
		get { return m_DragPositionOffSet; }
	}

	public TouchSubStates TouchSubState
	{
		get { return m_TouchSubState; }
	}

	/// <summary>Takes the touches for the controller, with its priority, swallowing them.</summary>
	public void Register(ScrollItemController scrollController, TouchHandler.Priority priority)
	{
		m_ScrollController = scrollController;

		if (m_TouchableComponent == null)
		{
			m_TouchableComponent = new TouchableComponent(this, true);
		}
		m_TouchableComponent.RegisterTouchComponent(priority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
	}

	private void OnDestroy()
	{
		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}

	//----------------------------------------------------------------------------------

	public bool OnTouchBegan(TouchEvent evt)
	{
		m_TouchSubState = TouchSubStates.NoTouch;
		m_DragPositionOffSet = ToWorld(evt.position);
		return m_ScrollController.ScrollBehaviour.OnScrollTouchStart(this);
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		m_TouchSubState = TouchSubStates.TouchScroll;
		m_DragPositionOffSet = ToWorld(evt.position);
		m_ScrollController.ScrollBehaviour.OnScrollTouchMoved(this);
	}

	public void OnTouchEnded(TouchEvent evt)
	{
		m_ScrollController.ScrollBehaviour.OnScrollTouchEnd(this);
		m_TouchSubState = TouchSubStates.NoTouch;
	}

	//----------------------------------------------------------------------------------

	private Vector3 ToWorld(Vector2 screenPosition)
	{
		Camera camera = CameraManager.Instance.GetCameraForLayer(gameObject.layer);
		return camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
	}
}
