/*
 * Lets the player drag an accessory off the puppet by touching a box-shaped zone. The touch picks
 * the accessory nearest the finger for the zone's body part, detaches it from the puppet and from
 * the rack bookkeeping, and hands the touch to that item's own touch handling. Later move and end
 * events are forwarded to the same item, so it follows the finger and is then released by its own
 * handling.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class RemoveItemZone : MonoBehaviour, ITouchable
{
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;
	
	private TouchableComponent m_TouchableComponent;
	private BoxCollider2D m_Collider;
	private RackItemManager m_RackItemManager;
	private RackItem m_MovingRackItem;
	
	/// <summary>
	/// Must be assigned before the first touch, because OnTouchBegan reads its BodyPart with no
	/// null check.
	/// </summary>
	public RackItemManager RackItemManager
	{
		set
		{
			m_RackItemManager = value;
		}
		get
		{
			return m_RackItemManager;
		}
	}
	
	void Awake()
	{
		m_Collider = (BoxCollider2D)GetComponent(typeof(BoxCollider2D));
		
		m_TouchableComponent = new TouchableComponent(this, true);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
		m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = true;
		m_TouchableComponent.getTouchHandler().m_CancelPreviousTouches = true;
	}
	
	void OnDestroy()
	{
		if ( m_TouchableComponent != null )
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}
	
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		// Returning false here leaves all item and puppet state untouched when no puppet is loaded
		// or nothing is worn on this body part.
		if (!(SingletonComponent<DressUpFlowManager>.Instance.IsPuppetLoaded &&
		      SingletonComponent<DressUpFlowManager>.Instance.PuppetHasActiveAccessoryForBodyPart(m_RackItemManager.BodyPart))) 
		{
			return false;
		}
		
		Vector3 touchPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(evt.position);
		int itemNumber = SingletonComponent<DressUpFlowManager>.Instance.GetClosestPuppetAccessory(m_RackItemManager.BodyPart, touchPosition);
		
		m_MovingRackItem = m_RackItemManager.GetRackItemForItemNumber(itemNumber);
		
		//we need to mark the item as not being on the rack to we can move the item
		m_MovingRackItem.IsOnRack = false;
		
		if(m_MovingRackItem is AccessoryRackItem)
		{
			((AccessoryRackItem)m_MovingRackItem).ItemHasSnapped = true;
		}
		
		//let the rackitem manager know the item has been removed
		m_RackItemManager.RackItemRemoved(itemNumber);
		
		//remove the item from the current puppet
		SingletonComponent<DressUpFlowManager>.Instance.RemovePuppetAccessory(m_RackItemManager.BodyPart, itemNumber);
		
		// The item is placed at the touch converted to GUI space, with z forced to 0, before the
		// touch is forwarded, so the drag starts where the finger is.
		Vector3 guiPosition = GenericFunctions.GetGUIPosition(touchPosition);
        guiPosition.z = 0;
		m_MovingRackItem.transform.position = guiPosition;

		//override the current rack item touch component to make it move with the finger
		m_MovingRackItem.TouchableComponent.FingerBegin(evt);
		m_MovingRackItem.InitialTouchWorldosition = guiPosition;
		m_MovingRackItem.TouchableComponent.FingerMove(evt);
		return true;
	}

	public virtual void OnTouchMoved(TouchEvent evt)
	{
		if(m_MovingRackItem != null)
		{
			m_MovingRackItem.TouchableComponent.FingerMove(evt);
		}
	}	

	public virtual void OnTouchEnded(TouchEvent evt)
	{
		if(m_MovingRackItem != null)
		{
			m_MovingRackItem.TouchableComponent.FingerEnd(evt);
		}
	}
} // end of class RemoveItemZone
