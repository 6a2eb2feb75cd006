using UnityEngine;

/// <summary>
/// Villain projectile prefab spawner.
/// </summary>
public class VillanProjectileLauncher : PrefabSpawner
{
  /// <summary>
  /// The projectile path.
  /// </summary>
  [SerializeField]
  protected BezierPath m_Path;

  //minimum time between spawns
  private const string MIN_TIME_BETWEEN_SPAWN_KEY = "Hero_MinTimeBetweenSpawn";
  //maximum time between spawns
  private const string MAX_TIME_BETWEEN_SPAWN_KEY = "Hero_MaxTimeBetweenSpawn";

  /// <summary>
  /// Action called when the item is spawned
  /// </summary>
  private System.Action<SpawnedObject> m_OnItemSpawned;

  /// <summary>
  /// The timer of the throw animation
  /// </summary>
  private Timer m_AnimationTimer = new Timer(0f);

  /// <summary>
  /// The time between running animation events
  /// </summary>
  private float m_RunningAnimationTime = 1.0f;

  /// <summary>
  /// The time between throwing animation events
  /// </summary>
  private float m_ThrowingAnimationTime = 1.0f;

  /// <summary>
  /// Gets or sets the running animation time.
  /// </summary>
  /// <value>The running animation time.</value>
  public float RunningAnimationTime
  {
    get
    {
      return m_RunningAnimationTime;
    }
    set
    {
      m_RunningAnimationTime = value;
    }
  }

  /// <summary>
  /// Gets or sets the throw animation time.
  /// </summary>
  /// <value>The throw animation time.</value>
  public float ThrowAnimationTime
  {
    get
    {
      return m_ThrowingAnimationTime;
    }
    set
    {
      m_ThrowingAnimationTime = value;
      // Projectile activation waits half the throw clip, matching the Villain's pie hide timer.
      m_AnimationTimer.StartTime = m_ThrowingAnimationTime * 0.5f;

      if (m_AnimationTimer.IsStarted)
      {
        // A running timer restarts so the new duration applies.
        m_AnimationTimer.Restart();
      }
    }
  }

  /// <summary>
  /// Gets or sets the on item spawned event
  /// </summary>
  /// <value>Action on item spawned</value>
  public System.Action<SpawnedObject> OnItemSpawned
  {
    get
    {
      return m_OnItemSpawned;
    }

    set
    {
      m_OnItemSpawned = value;
    }
  }

  /// <summary>
  /// The Unity Update function
  /// </summary>
  protected override void Update()
  {
    base.Update();

    if (!PauseManager.Instance.IsPaused)
    {
      m_AnimationTimer.Update();
    }
  }

  /// <summary>
  /// Starts dynamically spawning objects on all spawn points, with a randomized interval between spawns on each spawn point.
  /// </summary>
  public override void StartSpawningObjects(bool spawnObjectImmediately)
  {
    // do early exit checks
    if (m_IsSpawningObjects)
    {
      // A second start while already spawning is ignored.
      return;
    }

    m_PreviousSpawnIndex = 0;
    m_IsSpawningObjects = true;
    StartSpawning(m_InactiveObjects.Count, StartSpawnAnimation, spawnObjectImmediately);
  }

  /// <summary>
  /// Starts the throw animation
  /// </summary>
  protected void StartSpawnAnimation()
  {
    // delay and spawn one projectile at a time
    m_AnimationTimer.m_OnDone = ActivateObject;
    // The projectile activates after the half-throw delay, while the listener below starts the
    // throw animation now.
    m_AnimationTimer.Restart();

    // call spawned action if the action is assigned
    if (m_OnItemSpawned != null)
    {
      // The Villain matches this object's name to choose which pie to show.
      OnItemSpawned(FetchNextObject());
    }
  }

  /// <summary>
  /// Creates the projectile object instance.
  /// </summary>
  /// <returns>The new projectile instance.</returns>
  protected override SpawnedObject CreateObject(string path)
  {
    SpawnedObject createdObject = base.CreateObject(path);

    if (createdObject is VillanProjectile)
    {
      VillanProjectile projectile = createdObject as VillanProjectile;
      // Every VillanProjectile gets this launcher's path; other spawned types are left unchanged.
      projectile.Path = m_Path;
    }

    return createdObject;
  }

  /// <summary>
  /// Sets the configuration values.
  /// </summary>
  protected override void SetConfigurationValues()
  {
    if (!IsConfigurationSet)
    {
      // Retrieve min time between spawns.
      m_MinTimeBetweenSpawns = Mathf.Round(ConfigurationManager.Instance.GetFloatValue(MIN_TIME_BETWEEN_SPAWN_KEY, m_MinTimeBetweenSpawns));
      // Retrieve max time between spawns.
      m_MaxTimeBetweenSpawns = Mathf.Round(ConfigurationManager.Instance.GetFloatValue(MAX_TIME_BETWEEN_SPAWN_KEY, m_MaxTimeBetweenSpawns));

      // Path points are computed once, together with the configuration.
      m_Path.PreCalculatePoints();
    }

    base.SetConfigurationValues();
  }

  /// <summary>
  /// Initialize m_SpawnTimer
  /// </summary>
  protected override void InitializeSpawnTimer()
  {
    // The first interval uses the maximum loop count, for example 4 loops of a 1.2 s run cycle
    // give 4.8 s.
    m_SpawnTimer.StartTime = m_MaxTimeBetweenSpawns * m_RunningAnimationTime;
  }

  /// <summary>
  /// Update the spawn timer
  /// </summary>
  protected override void UpdateSpawnTimer()
  {
    // Get a new number of running loops between spawns.
    float timeBetweenSpawns = Mathf.Round(Random.Range(m_MinTimeBetweenSpawns, m_MaxTimeBetweenSpawns));

    float loopTime = timeBetweenSpawns * m_RunningAnimationTime;
    // Half the throw clip is added so activation lines up with the throw; the previous overshoot
    // is subtracted. Three loops of 1.2 s, a 1.0 s throw and 0.02 s over give 3.6 + 0.48 = 4.08 s.
    float delayTime = m_ThrowingAnimationTime * 0.5f - m_SpawnTimer.DoneTimeOver;

    m_SpawnTimer.StartTime = loopTime + delayTime;
  }
}
