/*
 * Drives a button-triggered vertical jump for the dress-up puppet. Each frame it moves this
 * transform by a fixed impulse that gravity wears down, and it can drag the puppet along. A press
 * walks the states READY, TAKE_OFF, JUMPING, LANDING and back to READY through virtual hooks. In
 * this class each hook calls the next step at once, so subclasses can hold a stage, for instance
 * to wait for an animation. A timer set to the apex time calls MidJump. Trigger hits on activated
 * spawned objects go to a callback before the object is sent off with its effect.
 */
using UnityEngine;
using System;

public abstract class Jumper : MonoBehaviour
{
	public enum eJumpStates
	{
		READY,
		TAKE_OFF,
		JUMPING,
		LANDING
	}

	public delegate void OnSpawnedObjectHit(SpawnedObject targetHit);

	/// <summary>
	/// Liftoff raises the body this far above the floor so the first JUMPING frame sees y above the
	/// floor height; without it the landing branch in Update would run at once.
	/// </summary>
	private const float JUMP_INITAL_THRESHOLD = 0.1f;
	private const float SUPER_POWER_FORCE_MODIFIER = 1.5f;

	[SerializeField][Header("Scene Connections")] 
	private UIButton m_JumpButton;
	[SerializeField] private float m_Gravity = -9.8f;
	/// <summary>
	/// Jump speed in units per second. Awake replaces it with the configured value for JumpForceKey
	/// and falls back to this serialized value.
	/// </summary>
	[SerializeField] private float m_ImpulseJumpForce = 50f;
	[SerializeField] protected AudioClip m_JumpSFX;

	protected PuppetAnimationPlayer m_PuppetAnimationPlayer;
	protected float m_LandingAnimationLength = 0.0f;
	protected float m_JumpAnimationLength = 0.0f;
	protected float m_JumpLength = 0.0f;
	protected float m_JumpElapsedTime = 0.0f;

	private Vector3 m_FloorHeight = Vector3.zero;
	private Vector3 m_OriginalPosition = Vector3.zero;
	private Vector3 m_CurrentForce = Vector3.zero;
	/// <summary>
	/// Awake wires this timer to MidJump, and JumpLiftoffBegin restarts it with the apex time.
	/// </summary>
	private Timer m_MidHeightTimer = new Timer(0.0f);

	private Jumper.eJumpStates m_JumpState = eJumpStates.READY;
	private bool m_CanJump = false;
	private bool m_IsMovingPuppet = false;

	private float m_CurrentJumpForce = 0.0f;

	private Jumper.OnSpawnedObjectHit m_OnSpawnedObjectHit = null;
	private Action m_OnJumpEndAction = null;

	protected abstract float LandingAnimationPercentage { get; }
	protected abstract string LandingAnimationName { get; }
	
	protected abstract void StartJumpAnimation();
	protected abstract void SetAnimationLengths();
	protected abstract bool IsValidJumpAnimation(string animationName);
	protected abstract void PlayJumpAnimation(float speed);

	protected virtual string JumpForceKey { get { return string.Empty; } }
	public Jumper.eJumpStates JumpState { get { return m_JumpState; } }
	public bool CanJump
	{
		get { return m_CanJump; }
		set
		{
			m_CanJump = value;
			m_JumpButton.gameObject.SetActive(m_CanJump);
		}
	}

	public bool IsMovingPuppet
	{
		get { return m_IsMovingPuppet; }
		set { m_IsMovingPuppet = value; }
	}

	public Jumper.OnSpawnedObjectHit OnSpawnedObjectHitCallback
	{
		get { return m_OnSpawnedObjectHit; }
		set { m_OnSpawnedObjectHit = value; }
	}
	public Action OnJumpEndCallback
	{
		get { return m_OnJumpEndAction; }
		set { m_OnJumpEndAction = value; }
	}
	public UIButton JumpButton { get { return m_JumpButton; } }

	protected virtual void Awake()
	{
		// Runs the setter so the button's active state matches the serialized flag from the start.
		CanJump = m_CanJump;
		m_FloorHeight = transform.localPosition;

		m_JumpButton.ButtonDownResponse += JumpBegin;
		m_JumpButton.ButtonFiredResponse += OnButtonFiredResponse;
		// The button stays disabled until Initialize enables it.
		m_JumpButton.SetEnabled(false);

		m_OriginalPosition = transform.localPosition;
		m_ImpulseJumpForce = ConfigurationManager.Instance.GetFloatValue(JumpForceKey, m_ImpulseJumpForce);

		m_MidHeightTimer.m_OnDone = MidJump;
	}
	
	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		m_MidHeightTimer.Update();

		if (m_JumpState != eJumpStates.READY)
		{
			if (m_JumpState == eJumpStates.JUMPING)
			{
				m_JumpElapsedTime += Time.deltaTime;
				if (transform.localPosition.y > m_FloorHeight.y)
				{
					// Position moves by the current speed times frame time, then gravity lowers
					// the speed. The body rises while the speed is positive and falls once it
					// turns negative.
					m_CurrentForce = Vector3.up * m_CurrentJumpForce * Time.deltaTime;
					m_CurrentJumpForce += m_Gravity * Time.deltaTime;
				}
				else
				{
					// Once the body is back at or below the floor, it snaps to its Awake position
					// and the landing chain starts.
					transform.localPosition = m_OriginalPosition;
					m_CurrentForce = Vector3.zero;
					JumpLiftoffEnd();
				}
			}
			else
			{
				// TAKE_OFF and LANDING hold the body still while subclasses play those stages.
				m_CurrentForce = Vector3.zero;
			}
		
			transform.Translate(m_CurrentForce, Space.World);
		}

		if (DressUpFlowManager.Instance.IsPuppetLoaded && m_IsMovingPuppet )
		{
			DressUpFlowManager.Instance.MovePuppetTo(transform.position);
		}
	}

	protected virtual void OnDestroy()
	{
		if (false == AudioManager.IsInstanceNull)
		{
			AudioManager.Instance.StopAllLoopingSFX();
		}
	}
	
	private void OnTriggerEnter2D(Collider2D collider)
	{
		SpawnedObject collisionObject = collider.gameObject.GetComponent<SpawnedObject>();
		// Only activated objects count. Deactivate clears that flag, so the same object is not
		// reported twice.
		if (null != collisionObject && collisionObject.IsActivated)
		{
			if (m_OnSpawnedObjectHit != null)
			{
				m_OnSpawnedObjectHit(collisionObject);
			}
			collisionObject.Deactivate(true);
		}
	}
	
	public float TimeToJumpHeight()
	{
		// Time for the impulse to fall to zero under gravity, which is the apex: with 50 and -9.8
		// this gives 50 / 9.8 ≈ 5.1 s. Gravity must be negative for a positive result.
		return (0.0f - m_ImpulseJumpForce) / m_Gravity;
	}

	public void Initialize()
	{
		m_JumpButton.SetEnabled(true);
		if(m_PuppetAnimationPlayer == null)
			m_PuppetAnimationPlayer = DressUpFlowManager.Instance.PuppetAnimationPlayer;
		SetAnimationLengths();
		PlayIdleAnimation();
	}
	
	public virtual void OnComplete()
	{
		m_PuppetAnimationPlayer.ClearCallback();
	}

	protected void OnJumpAnimationComplete(string animationName)
	{
		if (IsValidJumpAnimation(animationName))
		{
			m_PuppetAnimationPlayer.PlayAnimation(LandingAnimationName, WrapMode.ClampForever, false, 1.0f, null);
		}
	}

	private void JumpBegin()
	{
		// Presses during a jump, or while jumping is turned off, are ignored.
		if (m_JumpState != eJumpStates.READY || !m_CanJump)
		{
			return;
		}
		m_JumpButton.SetEnabled(false);
		m_JumpState = Jumper.eJumpStates.TAKE_OFF;
		AudioManager.Instance.PlaySFX(m_JumpSFX);
		JumpBeginAnimationStart();
	}
	
	/// <summary>
	/// The default hooks chain straight through. An override can delay the next call until its
	/// animation ends.
	/// </summary>
	protected virtual void JumpBeginAnimationStart()
	{
		JumpBeginAnimationEnd();
	}
	
	protected virtual void JumpBeginAnimationEnd()
	{
		JumpLiftoffBegin();
	}

	protected virtual void JumpLiftoffBegin()
	{
		m_JumpState = Jumper.eJumpStates.JUMPING;
		m_CurrentJumpForce = m_ImpulseJumpForce;
		m_FloorHeight = transform.localPosition;
		transform.localPosition = new Vector3(m_FloorHeight.x, m_FloorHeight.y + Jumper.JUMP_INITAL_THRESHOLD, m_FloorHeight.z);

		m_MidHeightTimer.StartTime = TimeToJumpHeight();
		m_MidHeightTimer.Restart();
		
		// Rise and fall take the same time, so the expected length is twice the apex time, about
		// 10.2 s with the defaults. The frame-step integration makes the real landing time differ
		// slightly.
		m_JumpLength = TimeToJumpHeight() * 2.0f;
		m_JumpElapsedTime = 0.0f;
		StartJumpAnimation();
	}

	protected virtual void MidJump()
	{
		PlayDownAnimation();
	}

	protected virtual void JumpLiftoffEnd()
	{
		m_JumpState = Jumper.eJumpStates.LANDING;
		LandingAnimationStart();
	}

	protected virtual void LandingAnimationStart()
	{
		LandingAnimationEnd();
	}

	protected virtual void LandingAnimationEnd()
	{
		JumpEnd();
	}

	protected virtual void JumpEnd()
	{
		// Uses the position saved in Awake, not the floor height captured at liftoff.
		transform.localPosition = m_OriginalPosition;
		m_JumpState = Jumper.eJumpStates.READY;
		m_JumpButton.SetEnabled(true);
		PlayIdleAnimation();

		if (m_OnJumpEndAction != null)
		{
			m_OnJumpEndAction();
		}
	}

	protected void OnButtonFiredResponse()
	{
		// A fire that arrives while a jump is running or jumping is off leaves the button
		// disabled.
		if (m_JumpState != Jumper.eJumpStates.READY || !m_CanJump)
		{
			m_JumpButton.SetEnabled(false);
		}
	}

	protected virtual void PlayIdleAnimation()
	{
	}

	protected virtual void PlayDownAnimation()
	{
	}
}
