using UnityEngine;

/// <summary>
/// One place in a scrolling list: it holds the object shown for one entry (its Item, sized into the container's
/// collider) and takes the touches on it without swallowing them, so that the list's ScrollTouchController can scroll
/// from it too. It tells the list's ScrollBehaviour when it is touched, moved on and released: a release where no
/// scroll moved the list is a tap on it, or a drop if it was dragged.
/// </summary>
public class ItemContainer : Subject, ITouchable
{
	public enum TouchStates
	{
		TouchNone,
		TouchBegin,
		TouchMove,
		TouchEnd
	}

	public enum TouchSubStates
	{
		TouchNone,
		TouchDrag
	}

	public bool m_IsVertical;
	public string m_ItemId;

	[SerializeField] protected AudioClip m_SFXTouchBegin;
	[SerializeField] protected AudioClip m_SFXTouchEnded;
	[SerializeField] protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;
	[SerializeField] protected ScrollDataItem m_ScrollDataItem;
	[SerializeField] protected GameObject m_Item;
	[SerializeField] protected bool m_DetectButtons = true;

	protected TouchableComponent m_TouchableComponent;
	protected Camera m_AssignedCamera;
	protected ScrollItemController m_ScrollController;
	protected bool m_IsAnimating;
	protected TouchStates m_TouchState;
	protected TouchSubStates m_TouchSubState;

	protected Vector3 m_ScreenPoint;
	protected Vector3 m_OffSet;
	protected Vector3 m_CurrentTouchedPosition;
	protected Vector3 m_LastTouchedPosition;

	//----------------------------------------------------------------------------------

	public ScrollItemController ScrollController
	{
		get { return m_ScrollController; }
		set { m_ScrollController = value; }
	}

	public TouchHandler.Priority TouchPriority
	{
		set
		{
			m_TouchPriority = value;
			m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		}
	}

	/// <summary>The entry shown: setting it puts the entry's object in the container (active, at its centre) and fits the collider to it.</summary>
	public ScrollDataItem ScrollDataItem
	{
		get { return m_ScrollDataItem; }
		set
		{
			m_ScrollDataItem = value;
			m_ItemId = value.ItemId;
			m_Item = value.m_ToBeDisplayed;

			if (m_Item != null)
			{
				m_Item.transform.parent = transform;
				m_Item.transform.localPosition = Vector3.zero;
				m_Item.transform.localRotation = Quaternion.identity;
				m_Item.SetActive(true);
				DetectButtons = m_DetectButtons;

				Collider itemCollider = m_Item.GetComponentInChildren<Collider>();
				if (itemCollider != null)
				{
					GetComponent<BoxCollider>().size = itemCollider.bounds.size;
				}
			}
		}
	}

	public GameObject Item
	{
		get { return m_Item; }
	}

	/// <summary>Whether the buttons of the Item take touches.</summary>
	public bool DetectButtons
	{
		get { return m_DetectButtons; }
		set
		{
			m_DetectButtons = value;
			if (m_Item != null)
			{
				foreach (UIButton button in m_Item.GetComponentsInChildren<UIButton>(true))
				{
					button.m_IsEnabled = m_DetectButtons;
				}
			}
		}
	}

	public TouchStates TouchState
	{
		get { return m_TouchState; }
	}

	public TouchSubStates TouchSubState
	{
		get { return m_TouchSubState; }
	}

	//----------------------------------------------------------------------------------

	protected virtual void Awake()
	{
		m_AssignedCamera = CameraManager.Instance.GetCameraForLayer(gameObject.layer);
		m_TouchableComponent = new TouchableComponent(this, true);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
		m_ScrollController = null;
	}

	//----------------------------------------------------------------------------------

	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		m_ScreenPoint = m_AssignedCamera.WorldToScreenPoint(transform.position);
		m_OffSet = transform.position - m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, m_ScreenPoint.z));
		m_LastTouchedPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0f));
		m_CurrentTouchedPosition = m_LastTouchedPosition;

		m_TouchState = TouchStates.TouchBegin;
		m_TouchSubState = TouchSubStates.TouchNone;

		if (m_ScrollController != null)
		{
			m_ScrollController.ScrollBehaviour.OnItemContainerTouchStart(this);
		}
		return true;
	}

	public virtual void OnTouchMoved(TouchEvent evt)
	{
		m_CurrentTouchedPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0f));
		m_TouchState = TouchStates.TouchMove;

		if (m_ScrollController != null)
		{
			m_ScrollController.ScrollBehaviour.OnItemContainerTouchMoved(this);
		}
	}

	/// <summary>A release (not a cancel) where no scroll moved the list ends the touch on the container.</summary>
	public virtual void OnTouchEnded(TouchEvent evt)
	{
		if (m_ScrollController != null && !m_ScrollController.IsItemControllerMoved &&
		    m_TouchableComponent.m_TouchComponentState != TouchableComponent.TouchableComponentState.TouchCancel)
		{
			CheckEndTapAction(evt);
		}
		ResetTouchStates();
	}

	//----------------------------------------------------------------------------------

	/// <summary>Tells the list's ScrollBehaviour the touch ended: a drop if the container was dragged, a tap if the finger is still on it.</summary>
	protected void CheckEndTapAction(TouchEvent evt)
	{
		if (m_TouchSubState == TouchSubStates.TouchDrag || m_TouchableComponent.getTouchHandler().Hits(evt.position))
		{
			m_ScrollController.ScrollBehaviour.OnItemContainerTouchEnd(this);
		}
	}

	protected void ResetTouchStates()
	{
		m_TouchState = TouchStates.TouchNone;
		m_TouchSubState = TouchSubStates.TouchNone;
	}
}
