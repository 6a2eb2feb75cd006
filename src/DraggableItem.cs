/*
 * Lets the player drag an object by touch and reports each stage to observers as eState values.
 * Touch callbacks move the object to the touch point at a fixed depth. They test its position
 * against the target zone colliders and then the incorrect-zone colliders. On release the object
 * either snaps onto the anchor of the first overlapping target zone or tweens back to its stored
 * initial position. Virtual hooks sit between the zone tests and the notifications, so subclasses
 * can change the reactions. The stored initial position is read by the return tween and the
 * gravity step, and is rewritten by Start, ResetInitialPosition and DropItem.
 */
using UnityEngine;
using System.Collections;

public class DraggableItem : Subject, ITouchable
{
	public enum eState
	{
		DRAG_START,
		DRAG_MOVED_INSIDE_ZONE,
		DRAG_MOVED_OUTSIDE_ZONE,
		DRAG_ENDED_INSIDE_ZONE,
		DRAG_ENDED_OUTSIDE_ZONE,
		DRAG_ENDED_INSIDE_OTHER_ZONE,
		DRAG_MOVED_INSIDE_OTHER_ZONE,

		SNAPPED_TO_ZONE_ANCHOR,
		BACK_TO_INITAL
	}
	
	/// <summary>
	/// Fixed world z used while dragging and while tweening back. OnBackToInitialPosition restores
	/// the stored z afterwards.
	/// </summary>
	protected const float DRAG_Z_DEPTH							= -20.0f;
	private   const float FALL_ACCELERATION						= 2500.0f;
	/// <summary>
	/// Method name iTween calls when the snap move finishes. It must match OnSnappedToZoneAnchor
	/// exactly, or the SNAPPED_TO_ZONE_ANCHOR notification never fires.
	/// </summary>
	private   const string SNAP_TO_ZONE_ANCHOR_COMPLETE_CALLBACK = "OnSnappedToZoneAnchor";

	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;
	public System.Collections.Generic.List<DraggableItemZone> m_TargetZones = new System.Collections.Generic.List<DraggableItemZone>();
	/// <summary>
	/// Zones that count as wrong drops. On release they are tested only when no target zone
	/// contains the item.
	/// </summary>
	public System.Collections.Generic.List<DraggableItemZone> m_IncorrectTargetZone = new System.Collections.Generic.List<DraggableItemZone>();
	public bool m_AllowDragging = true;

	public Vector3 InitialPosition
	{ 
		get
		{
			return m_InitialPosition;
		}
		
		set
		{ 
			m_InitialPosition = value;
		}
	}

	protected TouchableComponent m_TouchableComponent;
	protected Vector3 m_InitialPosition;
	protected float m_SnapToAnchorSpeed					= 400f;
	protected float m_MoveBackToStartPositionSpeed		= 800f;
	protected Camera m_CameraToUse;

	private float m_FallSpeed;
	
	protected virtual void Awake()
	{
		// Registers with the touch handler at the priority set in the inspector; OnDestroy
		// unregisters it again.
		m_TouchableComponent = new TouchableComponent(this, true);
		m_TouchableComponent.RegisterTouchComponent (m_TouchPriority);

		m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch	= true;
		m_TouchableComponent.getTouchHandler().m_CancelPreviousTouches	= true;
		m_TouchableComponent.getTouchHandler().m_swallowsTouches		= true;

		// Camera cached once here and used to turn screen touch positions into world positions.
		m_CameraToUse = CameraManager.Instance.MainCamera;

	}
	
	protected virtual void Start()
	{
		// Runs after Awake and records the placed position as the point MoveBackToStartPosition
		// returns to.
		m_InitialPosition = transform.position;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}

	public virtual void MoveBackToStartPosition()
	{ MoveBackToStartPosition(m_MoveBackToStartPositionSpeed); }

	public virtual void MoveBackToStartPosition(float speed)
	{ 
		// Cancels any running snap or earlier return tween on this object before starting a new
		// one.
		iTween.Stop(this.gameObject);

		Hashtable ht = new Hashtable();
		// The tween moves x and y to the initial position but keeps the drag depth. The original z
		// comes back only in OnBackToInitialPosition, when the tween completes.
		ht.Add("position", new Vector3(m_InitialPosition.x, m_InitialPosition.y, DraggableItem.DRAG_Z_DEPTH));
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		ht.Add("speed", speed);
		// Each tween frame reruns the target-zone check, so observers keep getting
		// inside/outside-zone notifications while the item travels back.
		ht.Add("onupdate", "OnMovingBackToInitialPosition");
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("oncomplete", "OnBackToInitialPosition");
		ht.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, ht);
		
		// Sent when the return starts, not when it ends.
		NotifyObservers(eState.BACK_TO_INITAL);
	}

	public virtual void ResetInitialPosition()
	{
		m_InitialPosition = transform.position;
	}

	public DraggableItemZone GetInsideZoneCollider()
	{
		// Returns the first zone in list order whose collider contains the item's pivot. Returns
		// null when the list is empty or no zone overlaps.
		if(m_TargetZones != null && m_TargetZones.Count > 0)
		{
			foreach(DraggableItemZone zone in m_TargetZones)
			{
				if(zone.Collider.OverlapPoint(transform.position))
				{ 
					return zone; 
				}
			}
		}
		return null;
	}
	
	protected virtual void OnItemDragInsideZone(DraggableItemZone zone)
	{
		NotifyObservers(eState.DRAG_MOVED_INSIDE_ZONE);
	}
	
	protected virtual void OnItemDragOutsideZone()
	{
		NotifyObservers(eState.DRAG_MOVED_OUTSIDE_ZONE);
	}
	
	protected virtual void OnItemDropInsideZone(DraggableItemZone zone)
	{
		// Snaps first, then notifies. A zone without an anchor still produces
		// DRAG_ENDED_INSIDE_ZONE but never SNAPPED_TO_ZONE_ANCHOR.
		SnapToZoneAnchor(zone);
		NotifyObservers(eState.DRAG_ENDED_INSIDE_ZONE);
	}
	
	protected virtual void OnItemDropOutsideZone()
	{
		NotifyObservers(eState.DRAG_ENDED_OUTSIDE_ZONE);
		MoveBackToStartPosition();
	}

	protected virtual void OnMovingBackToInitialPosition()
	{
		CheckIfInsideZone();
	}

	protected virtual void OnBackToInitialPosition()
	{
		transform.position = m_InitialPosition;
	}

	public void CheckIfInsideZone()
	{
		// With an empty target list, neither inside nor outside is reported. Outside is reported
		// only after every zone fails the test.
		if(m_TargetZones != null && m_TargetZones.Count > 0)
		{
			foreach(DraggableItemZone zone in m_TargetZones)
			{
				if(zone.Collider.OverlapPoint(transform.position))
				{
					OnItemDragInsideZone(zone);
					return;
				}
			}

			OnItemDragOutsideZone();
		}
	}

	protected bool CheckIfInsideWrongZone()
	{
		if(m_IncorrectTargetZone != null && m_IncorrectTargetZone.Count > 0)
		{
			foreach(DraggableItemZone zone in m_IncorrectTargetZone)
			{
				if(zone.Collider.OverlapPoint(transform.position))
				{
					return true;
				}
			}
		}

		return false;
	}

	protected virtual void OnItemDragInsideWrongZone()
	{
		NotifyObservers(eState.DRAG_MOVED_INSIDE_OTHER_ZONE);
	}

	protected virtual void OnItemDropInsideWrongZone()
	{
		NotifyObservers(eState.DRAG_ENDED_INSIDE_OTHER_ZONE);
		MoveBackToStartPosition();
	}

	/// <summary>
	/// Gravity step for one frame. Fall speed grows by 2500 units per second each second, and the
	/// item drops by speed times frame time. At 0.02 s per frame, speed is 50 after the first step
	/// and moves the item down 1 unit; after the second step speed is 100 and it moves 2 more
	/// units. Once y reaches or passes the initial y, y is clamped to it. The whole current
	/// position then becomes the new initial position, and speed resets to zero.
	/// </summary>
	protected virtual void DropItem()
	{
		if(transform.position.y <= m_InitialPosition.y)
		{
			if(transform.position.y <= m_InitialPosition.y)
			{ 
				transform.position = new Vector3(transform.position.x, m_InitialPosition.y, transform.position.z); 
			}

			m_InitialPosition	= transform.position;
			m_FallSpeed			= 0.0f;
		}
		else
		{
			m_FallSpeed += DraggableItem.FALL_ACCELERATION * Time.deltaTime;
			transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime * m_FallSpeed, transform.position.z);
		}
	}
	
	protected virtual void SnapToZoneAnchor(DraggableItemZone zone)
	{
		if(zone != null && zone.Anchor != null)
		{	
			// Rotation and move run side by side at the same speed; only the move has a completion
			// callback.
			Hashtable htRot = new Hashtable();
			htRot.Add ("rotation",	zone.Anchor.rotation);
			htRot.Add ("easetype",	iTween.EaseType.linear);
			htRot.Add ("speed",		m_SnapToAnchorSpeed);
		
			iTween.RotateTo(this.gameObject, htRot);
			
			Hashtable htMove = new Hashtable();
			htMove.Add ("position",			zone.Anchor.position);
			htMove.Add ("easetype",			iTween.EaseType.linear);
			htMove.Add ("speed",			m_SnapToAnchorSpeed);
			htMove.Add ("oncomplete",		SNAP_TO_ZONE_ANCHOR_COMPLETE_CALLBACK);
			htMove.Add ("oncompletetarget",	this.gameObject);
		
			iTween.MoveTo(this.gameObject, htMove);
		}
	}
	
	protected virtual void OnSnappedToZoneAnchor()
	{
		NotifyObservers(eState.SNAPPED_TO_ZONE_ANCHOR);
	}
	
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		if(m_AllowDragging)
		{
			// Cancels any return or snap tween so the finger takes over at once. Returns true to
			// claim the touch, or false when dragging is disabled.
			iTween.Stop(this.gameObject);
			NotifyObservers(eState.DRAG_START);
			return true;
		}

		return false;
	}
	
	public virtual void OnTouchMoved(TouchEvent evt)
	{
		if(m_AllowDragging)
		{


            Vector3 touchPos = m_CameraToUse.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));
        
			// Only x and y follow the finger; z is pinned to the drag depth.
			transform.position = new Vector3(touchPos.x, touchPos.y, DraggableItem.DRAG_Z_DEPTH);
			CheckIfInsideZone();

			// The wrong-zone test runs independently of the target check. An item over both kinds
			// of zone triggers both notifications in the same move.
			if(CheckIfInsideWrongZone())
			{
				OnItemDragInsideWrongZone();
			}
		}
	}

	public virtual void OnTouchEnded(TouchEvent evt)
	{
		if(m_AllowDragging)
		{
			// Target zones take priority: the first overlapping one in list order takes the drop
			// and the method returns early. Otherwise a wrong-zone hit sends the item back with
			// DRAG_ENDED_INSIDE_OTHER_ZONE, and anything else is an outside drop that also sends
			// it back.
			if(m_TargetZones != null && m_TargetZones.Count > 0)
			{
				foreach(DraggableItemZone zone in m_TargetZones)
				{
					if(zone.Collider.OverlapPoint(transform.position))
					{
						OnItemDropInsideZone(zone);
						return;
					}
				}
			}

			if(CheckIfInsideWrongZone())
			{
				OnItemDropInsideWrongZone();
			}
			else
			{
				OnItemDropOutsideZone();
			}
		}
	}
}
