/*
 * Keeps a fixed pool of SpawnedObject instances loaded from resource paths and activates them one
 * at a time on a timer. Pooled objects start hidden in the inactive list. Each timer tick picks an
 * index by the spawn method, activates that object and moves it to the active list. Objects come
 * back to the inactive list through DeactivateSpawnedObject. Stopping drops the timer and, once
 * every active object has returned, runs an optional callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabSpawner : MonoBehaviour
{
	private enum eSpawnMethod
	{
		RANDOM_ORDER,
		LINEAR_FORWARD,
		LINEAR_BACKWARD
	}

	[SerializeField] protected FillProgressionBar m_Progressbar;

	[SerializeField][Header("Prefabs")] private string[] m_ObjectPrefabPaths = null;

	[Header("Spawning Variables")]
	[SerializeField] protected float m_MinTimeBetweenSpawns = 0.1f;
	[SerializeField] protected float m_MaxTimeBetweenSpawns = 1.0f;
	[SerializeField] private int m_NumberOfPooledObjects = 10;
	[SerializeField] private PrefabSpawner.eSpawnMethod m_SpawnMethod;

	[Header("Activation Types")]
	[SerializeField] private bool m_ActivateOnAwake = false;

	protected bool m_IsSpawningObjects = false;
	
	protected List<SpawnedObject> m_InactiveObjects = new List<SpawnedObject>();
	/// <summary>
	/// Index used by the last spawn; LINEAR_BACKWARD counts down from it.
	/// </summary>
	protected int m_PreviousSpawnIndex = 0;

	private bool m_PooledObjectsCreated = false;
	private List<SpawnedObject> m_ActiveObjects = new List<SpawnedObject>();

	protected Timer m_SpawnTimer = new Timer(0.0f);

	private System.Action m_OnAllObjectsDeactivated = null;
	/// <summary>
	/// Index chosen ahead by FetchNextObject, so the next ActivateObject spawns that same object;
	/// -1 means no index is chosen.
	/// </summary>
	private int m_PreppedIndex = -1;

	private bool m_IsConfigurationSet = false;

	public bool IsSpawningObjects { get { return m_IsSpawningObjects; } }
	public IList<SpawnedObject> ActiveObjects { get { return m_ActiveObjects.AsReadOnly(); } }
	protected bool IsConfigurationSet { get { return m_IsConfigurationSet; } }

	private void Awake()
	{
		SetConfigurationValues();
		CreatePooledObjects();
		if (m_ActivateOnAwake)
		{
			StartSpawningObjects(true);
		}
	}

	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (m_SpawnTimer != null)
		{
		 	m_SpawnTimer.Update();
		}
	}

	private void OnDestroy()
	{
		if (m_SpawnTimer != null)
		{
			m_SpawnTimer.Stop();
			m_SpawnTimer = null;
		}
	}

	public virtual void StartSpawningObjects(bool spawnObjectImmediately)
	{
		if (m_IsSpawningObjects)
		{
			return;
		}

		m_PreviousSpawnIndex = 0;
		m_IsSpawningObjects = true;
		StartSpawning(m_InactiveObjects.Count, ActivateObject, spawnObjectImmediately);
	}

	public void StopSpawningObjects(System.Action allObjectsDeactivated = null)
	{
		if (m_IsSpawningObjects == false)
		{
			return;
		}

		m_IsSpawningObjects = false;
		m_OnAllObjectsDeactivated = allObjectsDeactivated;
		m_PreviousSpawnIndex = 0;
		ResetTimer();
		
		// With nothing active the callback runs now. Otherwise DeactivateSpawnedObject runs it
		// when the last active object returns.
		if (m_ActiveObjects.Count == 0 && m_OnAllObjectsDeactivated != null)
		{
			m_OnAllObjectsDeactivated();
			m_OnAllObjectsDeactivated = null;
		}
	}

	public void StopSpawningObjectImmediately()
	{
		StopSpawningObjects();
		// Each pass removes index 0 from the active list, so the loop ends when that list is
		// empty.
		while (m_ActiveObjects.Count > 0)
		{
			m_ActiveObjects[0].gameObject.SetActive(false);
			DeactivateSpawnedObject(m_ActiveObjects[0]);
		}
	}

	public virtual void DeactivateSpawnedObject(SpawnedObject spawnedObject)
	{
		int indexOfObject = -1;
		if (m_ActiveObjects.Count != 0 && m_ActiveObjects.Contains(spawnedObject))
		{
			indexOfObject = m_ActiveObjects.IndexOf(spawnedObject);
			m_InactiveObjects.Add(m_ActiveObjects[indexOfObject]);
			m_ActiveObjects.RemoveAt(indexOfObject);
		}
		
		if (m_IsSpawningObjects == false && m_ActiveObjects.Count == 0 && m_OnAllObjectsDeactivated != null)
		{
			m_OnAllObjectsDeactivated();
			m_OnAllObjectsDeactivated = null;
		}
	}

	/// <summary>
	/// One-shot guard, so overrides load their settings once even though both Awake and
	/// StartSpawning call it.
	/// </summary>
	protected virtual void SetConfigurationValues() 
	{ 
		if (m_IsConfigurationSet)
		{
			return;
		}

		m_IsConfigurationSet = true;
	}

	protected virtual SpawnedObject CreateObject(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		
		GameObject createdObject = null;
		SpawnedObject spawnedObject = null;
        Vector3 currentObjectScale = Vector3.one;

        createdObject = Instantiate(UnityEngine.Resources.Load(path)) as GameObject;
		if (null != createdObject)
		{
            currentObjectScale = createdObject.transform.localScale;
            // Setting the parent keeps the world scale, so the prefab's own local scale is
            // restored afterwards.
            createdObject.transform.parent = transform;
            createdObject.transform.localScale = currentObjectScale;
			createdObject.transform.localPosition = Vector3.zero;
			spawnedObject = createdObject.GetComponent<SpawnedObject>();
			// Pool members stay hidden until Activate.
			createdObject.SetActive(false);

			if(null != spawnedObject)
			{
				spawnedObject.Spawner = this;
				spawnedObject.EffectTarget = m_Progressbar.transform;
				return spawnedObject;
			}
		}

		return null;
	}
	
	private void CreatePooledObjects()
	{
		if (m_PooledObjectsCreated)
		{
			return;
		}
		m_PooledObjectsCreated = true;

		int pathIndex = 0;
		SpawnedObject pooledObject = null;
		// Paths are used in turn: 10 objects over 3 paths load paths 0,1,2,0,1,2,0,1,2,0. A failed
		// load is skipped but still advances the path index, so the pool can end up smaller than
		// asked.
		for (int i = 0; i < m_NumberOfPooledObjects; i++)
		{
			if (m_ObjectPrefabPaths.Length > 0)
			{
				pooledObject = CreateObject(m_ObjectPrefabPaths[pathIndex]);
				if (null != pooledObject)
				{
					m_InactiveObjects.Add(pooledObject);
					pooledObject = null;
				}
				pathIndex = ++pathIndex % m_ObjectPrefabPaths.Length;
			}
		}
	}

	protected void StartSpawning(int inactiveListCount, Timer.OnDone spawnTimerOnDone, bool spawnImmediately)
	{
		// ResetTimer discards the timer when spawning stops, so each restart gets a new one with
		// no old handlers.
		if (m_SpawnTimer == null)
		{
			m_SpawnTimer = new Timer(0.0f);
		}

		SetConfigurationValues();
		CreatePooledObjects();

		switch (m_SpawnMethod)
		{
			case eSpawnMethod.RANDOM_ORDER:
			case eSpawnMethod.LINEAR_FORWARD:
			{
				m_PreviousSpawnIndex = 0;
				break;
			}
			case eSpawnMethod.LINEAR_BACKWARD:
			{
				// Sets up the countdown. With 10 inactive objects and an immediate spawn, the
				// first pick is 10 - 1 = 9. Without the immediate spawn the start is 9, so the
				// first timed pick is 8.
				m_PreviousSpawnIndex = inactiveListCount;
				if (!spawnImmediately)
				{
					--m_PreviousSpawnIndex;
				}
				break;
			}
		}

		if (spawnImmediately)
		{
			// This spawn restarts the timer with a random delay, but InitializeSpawnTimer below
			// sets StartTime again before Start.
			spawnTimerOnDone();
		}

		m_SpawnTimer.m_OnDone += spawnTimerOnDone;
		InitializeSpawnTimer();
		m_SpawnTimer.Start();
	}

	private void ResetTimer()
	{
		if (m_SpawnTimer != null)
		{
			m_SpawnTimer.m_OnDone = null;
			m_SpawnTimer.m_OnUpdate = null;
			m_SpawnTimer.Stop();
			m_SpawnTimer = null;
		}
	}

	private int GetCurrentIndex(int totalInactiveObjects, int previousIndex)
	{
		int currentIndex = 0;
		switch (m_SpawnMethod)
		{
			case eSpawnMethod.RANDOM_ORDER:
			{
				// The integer upper bound is exclusive, so any current inactive index can come
				// out.
				currentIndex = UnityEngine.Random.Range(0, totalInactiveObjects);
				break;
			} 
			case eSpawnMethod.LINEAR_FORWARD:
			{
				// Deactivated objects are appended, so index 0 is the object that has waited
				// longest in the pool.
				currentIndex = 0;
				break;
			}
			case eSpawnMethod.LINEAR_BACKWARD:
			{
				// Steps one below the last index. After index 9 is taken from 10, the next pick is
				// 8; below 0 it wraps to the last index.
				currentIndex = previousIndex - 1;
				if (currentIndex < 0)
				{
					currentIndex = totalInactiveObjects - 1;
				}
				break;
			}
		}
		return currentIndex;
	}

	protected virtual SpawnedObject FetchNextObject()
	{
		if (m_PreppedIndex < 0)
		{
			m_PreppedIndex = GetCurrentIndex(m_InactiveObjects.Count, m_PreviousSpawnIndex);
		}
		return m_InactiveObjects[m_PreppedIndex];
	}

	protected void ActivateObject()
	{
		if (!m_InactiveObjects.Count.Equals(0))
		{
			// A prepped index takes priority so FetchNextObject and the spawn agree.
			int currentIndex = m_PreppedIndex;
			if (currentIndex < 0)
			{
				currentIndex = GetCurrentIndex(m_InactiveObjects.Count, m_PreviousSpawnIndex);
			}
			m_PreviousSpawnIndex = currentIndex;
			m_PreppedIndex = -1;

			m_InactiveObjects[currentIndex].Activate();
			m_ActiveObjects.Add(m_InactiveObjects[currentIndex]);
			m_InactiveObjects.RemoveAt(currentIndex);
		}

		// The timer restarts even when the pool is empty, so spawning resumes once objects return.
		if (m_SpawnTimer != null)
		{
			UpdateSpawnTimer();
		 	m_SpawnTimer.Restart();
		}
	}

	protected virtual void InitializeSpawnTimer()
	{
		// The first delay is the maximum; later ones come from UpdateSpawnTimer as a random float
		// between min and max.
		m_SpawnTimer.StartTime = m_MaxTimeBetweenSpawns;
	}

	protected virtual void UpdateSpawnTimer()
	{
		m_SpawnTimer.StartTime = UnityEngine.Random.Range(m_MinTimeBetweenSpawns, m_MaxTimeBetweenSpawns);
	}
}
