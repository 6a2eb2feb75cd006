/*
 * Implements a pull-down control: vertical finger travel lowers the object until it reaches a
 * threshold transform, and observers are then told once. Releasing the touch disables the collider
 * and blocks further drags. It then tweens the object upward off screen. The rope sound loop
 * starts on touch and is stopped at the threshold, on release, or when the hide tween completes.
 */
using UnityEngine;
using System.Collections;

public class DraggableThresholdItem : Subject, ITouchable 
{
	public enum TouchState
	{ 
		TOUCH_BEGAN,
		TOUCH_MOVE,
		TOUCH_END,
		PAST_BRANCH_POINT,
		PAST_THRESHOLD
	}

	protected const float DRAG_Z_DEPTH = -10.0f;
	protected const float ROPE_HIDE_TIME = 0.75f;
	/// <summary>
	/// World y the object is tweened to when hidden; it gets there in ROPE_HIDE_TIME seconds.
	/// </summary>
	protected const float ROPE_HIDE_Y = 900f;
	protected const string ROPE_SFX_TAG = "RopePullSFX";

	public TouchHandler.Priority m_TouchPriority 	= TouchHandler.Priority.Interface6;
	private bool m_IsDraggable 			= true;

	protected TouchableComponent m_TouchableComponent;
	[SerializeField]  protected Transform m_FinalPosition;
	private Vector3 m_InitialPosition;
	private Vector3 m_InitialScreenPosition;

	[Header("SFX")]
	[SerializeField]  protected AudioClip m_RopePullSFXStart;
	[SerializeField]  protected AudioClip m_RopePullSFXLoop;
	[SerializeField]  protected AudioClip m_RopePullSFXEnd;
	[SerializeField]  protected AudioClip m_RopeLeaveScreenSFX;

	/// <summary>
	/// Latches true once the threshold is reached. After that the threshold notifications do not
	/// repeat and the object stops following the finger.
	/// </summary>
	private bool m_IsRopeAtLocation;
	
	
	protected virtual void Awake()
	{
		m_TouchableComponent = new TouchableComponent(this, true);
		m_TouchableComponent.RegisterTouchComponent (m_TouchPriority);
		
		m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch	= true;
		m_TouchableComponent.getTouchHandler().m_CancelPreviousTouches	= true;
		m_TouchableComponent.getTouchHandler().m_swallowsTouches		= true;
		
	}
	
	protected virtual void Start()
	{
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

	private void MoveOutOfScreen()
	{
		// Disabling the 3D box collider keeps the object from being hit again while it leaves.
		GetComponent<BoxCollider> ().enabled = false;
		AudioManager.Instance.PlaySFX(m_RopeLeaveScreenSFX);
		iTween.Stop(this.gameObject);
		
		Hashtable ht = new Hashtable();
		ht.Add("position", new Vector3(m_InitialPosition.x, ROPE_HIDE_Y, DraggableThresholdItem.DRAG_Z_DEPTH));
		ht.Add("easetype", iTween.EaseType.easeInQuad);
		ht.Add("time", DraggableThresholdItem.ROPE_HIDE_TIME);
		ht.Add("oncomplete", "OnBackToInitialPosition");
		ht.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, ht);
	}

	/// <summary>
	/// Called by iTween when the hide tween finishes, with the object left at the hidden position.
	/// </summary>
	private void OnBackToInitialPosition()
	{ 
		if(AudioManager.Instance.IsLoopingSFXPlaying (DraggableThresholdItem.ROPE_SFX_TAG)) 
		{
			AudioManager.Instance.StopLoopingSFX (DraggableThresholdItem.ROPE_SFX_TAG);
		}

		NotifyObservers(TouchState.TOUCH_END);
	}

	public virtual bool OnTouchBegan(TouchEvent evt)
	{

		// The sound and TOUCH_BEGAN are sent even when dragging is disabled; only the return value
		// depends on m_IsDraggable.
		AudioManager.Instance.PlayLoopingSFX(ROPE_SFX_TAG, m_RopePullSFXStart, m_RopePullSFXLoop, m_RopePullSFXEnd);
		NotifyObservers(TouchState.TOUCH_BEGAN);

		m_InitialScreenPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));
		if(m_IsDraggable)
		{
			iTween.Stop(this.gameObject);
			return true;
		}
		
		return false;
	}
	
	public virtual void OnTouchMoved(TouchEvent evt)
	{
		Vector3 touchPos = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));
		// Distance is absolute, so moving the finger up also lowers the object. Example with
		// initial y 300 and threshold y 100: a 150-unit drag sets y to 150. A 250-unit drag gives
		// 50, which is not above 100, so the object stays where it was and both threshold events
		// fire.
		float screenDepth = Mathf.Abs(touchPos.y - m_InitialScreenPosition.y);
		float calculatedPosY = m_InitialPosition.y-(screenDepth);
		if((m_FinalPosition.position.y < calculatedPosY) && !m_IsRopeAtLocation)
		{
			transform.position = new Vector3(transform.position.x, calculatedPosY, transform.position.z);  
		}
		else 
		{
			if(AudioManager.Instance.IsLoopingSFXPlaying (ROPE_SFX_TAG) && !m_IsRopeAtLocation)
			{
				AudioManager.Instance.StopLoopingSFX (ROPE_SFX_TAG);
			}
			if(!m_IsRopeAtLocation)
			{
				NotifyObservers(TouchState.PAST_BRANCH_POINT);
				NotifyObservers(TouchState.PAST_THRESHOLD);
			}
			m_IsRopeAtLocation = true;

		}
	}
	
	public virtual void OnTouchEnded(TouchEvent evt)
	{
		if(AudioManager.Instance.IsLoopingSFXPlaying (ROPE_SFX_TAG)) 
		{
			AudioManager.Instance.StopLoopingSFX (ROPE_SFX_TAG);
		}
		MoveOutOfScreen();

		// After the first release the object no longer accepts touches.
		m_IsDraggable = false;
	}
}
