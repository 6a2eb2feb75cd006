using UnityEngine;

/// <summary>
/// Villain projectile
/// </summary>
public class VillanProjectile : SpawnedObject
{
  /// <summary>
  /// The configuration value key for the time it takes for the projectile to travel to the puppet.
  /// </summary>
  public const string TIME_KEY = "Hero_ProjectileTime";

  /// <summary>
  /// The default travel time.
  /// </summary>
  private const float DEFAULT_TIME = 3f;

  /// <summary>
  /// Path for the projectile.
  /// </summary>
  protected BezierPath m_Path;

  /// <summary>
  /// The timer for the projectile movement.
  /// </summary>
  protected Timer m_MovementTimer = new Timer(DEFAULT_TIME);

  /// <summary>
  /// Gets or sets the path.
  /// </summary>
  /// <value>The path.</value>
  public BezierPath Path
  {
    get
    {
      return m_Path;
    }
    set
    {
      m_Path = value;
    }
  }

  /// <summary>
  /// Unity Awake method
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    // Subscribed once in Awake; the timer is restarted on each activation, so a reused projectile
    // reuses these handlers.
    m_MovementTimer.m_OnUpdate += OnTimerUpdate;
    m_MovementTimer.m_OnDone += OnTimerComplete;
  }

  /// <summary>
  /// Unity Update method
  /// </summary>
  protected override void Update()
  {
    // Movement freezes while paused and before activation.
    if (PauseManager.Instance.IsPaused || !IsActivated)
    {
      return;
    }

    m_MovementTimer.Update();
  }

  /// <summary>
  /// Updates the projectile movement
  /// </summary>
  protected void OnTimerUpdate()
  {
    // Position follows the timer ratio along the path; OnTimerComplete snaps to ratio 1, the end.
    transform.position = m_Path.GetPointOnPath(m_MovementTimer.Ratio, Space.World);
  }

  /// <summary>
  /// Raises the timer complete event.
  /// </summary>
  protected void OnTimerComplete()
  {
    // ensure that the projectile reaches the end of its trajectory, in case lag has made the rigid body miss it
    transform.position = m_Path.GetPointOnPath(1f, Space.World);

    // Deactivated only after snapping to the end point.
    Deactivate(false);
  }

  /// <summary>
  /// Sets the configuration values.
  /// </summary>
  protected override void SetConfigurationValues()
  {
    // Travel time is read from configuration only once.
    if (!IsConfigurationSet)
    {
      // Retrieve time it takes to aim at target.
      m_MovementTimer.StartTime = ConfigurationManager.Instance.GetFloatValue(TIME_KEY, DEFAULT_TIME);
    }

    base.SetConfigurationValues();
  }

  /// <summary>
  /// Raises the activate effect ended event.
  /// </summary>
  protected override void ActivateEffectEnded()
  {
    base.ActivateEffectEnded();
    // Travel starts only after the activation effect, from the beginning of the path.
    m_MovementTimer.Restart();
  }
}
