/*
 * Moves a pooled object along a fixed direction while it is active and hands it back to its
 * PrefabSpawner when it has travelled far enough or is deactivated. A plain deactivation hides it
 * at once. Deactivation with effect, when an effect target is set, tweens it toward that target on
 * the UI layer and returns it to the spawner only when the tween calls back.
 */
using UnityEngine;
using System.Collections;

public class SpawnedObject : MonoBehaviour
{
	[SerializeField] protected float m_MovementSpeed = 10.0f;
	/// <summary>
	/// Compared against the squared distance from the activation point, so 25 means 5 units. At 0
	/// the check passes on the first active frame.
	/// </summary>
	[SerializeField] protected float m_SquaredDistanceUntilDeletion = 0.0f;
	[SerializeField] protected Vector3 m_MovementDirection = Vector3.zero;

	protected bool m_IsConfigurationSet = false;
	protected Vector3 m_StartingLocation = Vector3.zero;
	
	protected Transform m_EffectTarget = null;
	private bool m_Activated = false;

	private PrefabSpawner m_Spawner = null;

	public Transform EffectTarget { get { return m_EffectTarget; } set { m_EffectTarget = value; } }
	public Vector3 MovementDirection { get { return m_MovementDirection; } }
	public float MovementSpeed { get { return m_MovementSpeed; } }
	public bool IsActivated { get { return m_Activated; } }
	public PrefabSpawner Spawner
	{
		set
		{
			// Only the first assignment sticks, binding the object to the spawner that created it.
			if (null == m_Spawner)
			{
				m_Spawner = value;
			}
		}
	}
	protected bool IsConfigurationSet { get { return m_IsConfigurationSet; } }

	protected virtual void Awake()
	{
		// The direction is normalized once, so speed alone sets the units per second.
		m_MovementDirection.Normalize();
	}

	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused || !m_Activated)
		{
			return;
		}

		if (IsPastDeletionDistance())
		{
			Deactivate(false);
		}
		else
		{
			// Translate defaults to local space, so the direction follows the object's rotation.
			transform.Translate(m_MovementDirection * m_MovementSpeed * Time.deltaTime);
		}
	}
	
	public virtual void Activate()
	{
		if (m_Activated)
		{
			return;
		}

		m_Activated = true;
		ActivateEffect();
	}

	public virtual void Deactivate(bool withEffect)
	{
		if (!m_Activated)
		{
			return;
		}

		m_Activated = false;
		if (withEffect)
		{
			DeactivateEffect();
		}
		else
		{
			gameObject.SetActive(false);
			transform.localPosition = m_StartingLocation;
			m_Spawner.DeactivateSpawnedObject(this);
		}
	}

	protected virtual void ActivateEffect()
	{
		gameObject.SetActive(true);
		ActivateEffectEnded();
	}

	protected virtual void ActivateEffectEnded()
	{
		// The activation point is recorded after enabling; deactivation returns the object to it.
		m_StartingLocation = transform.localPosition;
		SetConfigurationValues();
	}

	protected virtual void DeactivateEffect()
	{
		if (m_EffectTarget != null)
		{
			GenericFunctions.ChangeLayersRecursively(this.gameObject, "UI");
			// iTween calls the completion method by name on this GameObject, so
			// OnDeactivateEffectEnded must keep its name.
			System.Action onComplete = OnDeactivateEffectEnded;
			Vector3 targetPosition = m_EffectTarget.position;
			targetPosition.z -= 10.0f;
			Hashtable moveHash = iTween.Hash("position", targetPosition, 
				"speed", 400.0f, 
				"easetype", iTween.EaseType.easeOutQuad, 
				"oncomplete", onComplete.Method.Name, 
				"oncompletetarget", gameObject);
			iTween.MoveTo(gameObject, moveHash);
		}
		else
		{
			gameObject.SetActive(false);
			DeactivateEffectEnded();
		}
	}

	protected void OnDeactivateEffectEnded()
	{
		gameObject.SetActive(false);
		DeactivateEffectEnded();
	}

	protected virtual void DeactivateEffectEnded()
	{
		transform.localPosition = m_StartingLocation;
		m_Spawner.DeactivateSpawnedObject(this);
		GenericFunctions.ChangeLayersRecursively(this.gameObject, "Default");
	}

	protected virtual void SetConfigurationValues() 
	{ 
		if (m_IsConfigurationSet)
		{
			return;
		}

		m_IsConfigurationSet = true;
	}

	protected bool IsPastDeletionDistance()
	{
		return (m_StartingLocation - transform.localPosition).sqrMagnitude >= m_SquaredDistanceUntilDeletion;
	}
}
