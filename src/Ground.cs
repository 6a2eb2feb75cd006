using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ground.
/// </summary>
public class Ground : MonoBehaviour
{
  /// <summary>
  /// The key for retrieving the hero mini game's ground speed from the configuration manager
  /// </summary>
  private const string GROUND_SPEED_KEY = "Hero_GroundSpeed";

  /// <summary>
  /// The maximum number of spawned vegetation objects that are visible on the ground at any one time
  /// </summary>
  private const int MAX_SPAWNED_VEGETATION = 5;

  /// <summary>
  /// The rotation amount between spawns of new vegetation
  /// </summary>
  private const float SPAWN_ROTATION = 45f;

  /// <summary>
  /// Ground speed in degrees per second, in case the configuration manager does not have one defined
  /// </summary>
  private const float DEFAULT_GROUND_SPEED = 22.5f;

  /// <summary>
  /// Base path for the references to the vegetation prefabs
  /// </summary>
  private const string VEGETATION_PREFAB_BASE_PATH = "Prefabs/Minigames/Hero/Vegetation/";

  /// <summary>
  /// Anchor to which the spawned vegetation will be attached
  /// </summary>
  [SerializeField]
  private Transform m_RotationAnchor;

  /// <summary>
  /// Anchor that specifies the position, rotation and scale of spawned vegetation
  /// </summary>
  [SerializeField]
  private Transform m_SpawnAnchor;

  /// <summary>
  /// Parent object for the visible vegetation
  /// </summary>
  [SerializeField]
  private Transform m_ActiveVegetationParent;

  /// <summary>
  /// List of the prefab names for the vegetation that may be spawned on the ground
  /// </summary>
  [SerializeField]
  private string[] m_VegetationPrefabNames;

  /// <summary>
  /// Speed at which the ground is rotating, in degrees per second
  /// </summary>
  private float m_RotationSpeed;

  /// <summary>
  /// Amount of ground rotation since the latest object spawn
  /// </summary>
  private float m_RotationSinceSpawn;

  /// <summary>
  /// States whether the ground is rotating
  /// </summary>
  private bool m_IsRotating;

  /// <summary>
  /// Parent object holding inactive spawnable vegetation
  /// </summary>
  private Transform m_PoolParent;

  /// <summary>
  /// List of inactive spawnable vegetation
  /// </summary>
  private List<Transform> m_InactiveVegetationPool = new List<Transform>();

  /// <summary>
  /// Queue of active vegetation
  /// </summary>
  private Queue<Transform> m_ActiveVegetation = new Queue<Transform>();

  /// <summary>
  /// Initializes a new instance of the <see cref="Ground"/> class.
  /// </summary>
  public Ground()
  {
  }

  /// <summary>
  /// Gets a value indicating whether this <see cref="Ground"/> is rotating
  /// </summary>
  /// <value><c>true</c> if is rotating; otherwise, <c>false</c>.</value>
  public bool IsRotating
  {
    get { return m_IsRotating; }
  }

  /// <summary>
  /// Unity method. Awake is called when the script instance is being loaded.
  /// </summary>
  private void Awake()
  {
    // Initialize is public and may run again; later calls only reread the speed, because the pool
    // is already filled.
    Initialize();
  }

  /// <summary>
  /// Unity method. Update is called every frame, if the MonoBehaviour is enabled.
  /// </summary>
  private void Update()
  {
    if (PauseManager.Instance.IsPaused)
    {
      // While paused the ground does not rotate and no spawn progress builds up.
      return;
    }

    if (m_IsRotating)
    {
      // Degrees for this frame; at the default 22.5 degrees per second a new piece spawns every 45
      // / 22.5 = 2 seconds.
      float rotationAmount = m_RotationSpeed * Time.deltaTime;

      // rotate anchor around z axis to make pitch go towards the puppet
      m_RotationAnchor.Rotate(new Vector3(0f, 0f, rotationAmount));
      m_RotationSinceSpawn += rotationAmount;

      // check if scrolled as far that we can spawn a new vegetation
      if (m_RotationSinceSpawn > SPAWN_ROTATION)
      {
        // Subtracting rather than resetting carries the overshoot into the next interval, so
        // spacing stays 45 degrees on average.
        m_RotationSinceSpawn -= SPAWN_ROTATION;
        SpawnVegetation();

        // remove vegetation pieces that have rotated out of the view
        if (m_ActiveVegetation.Count >= MAX_SPAWNED_VEGETATION)
        {
          // After the five initial pieces, each spawn makes six and one is despawned, so the queue
          // stays at MAX_SPAWNED_VEGETATION.
          DespawnOldestVegetation();
        }
      }
    }
  }

  /// <summary>
  /// Initializes the ground
  /// </summary>
  public void Initialize()
  {
    // add all vegetation objects to be spawned to the pool
    if (m_InactiveVegetationPool.Count == 0)
    {
      // The pool is filled and the initial pieces are placed only on the first call.
      FillPool();
      InitializeSpawn();
    }

    // get the rotation speed from the config
    m_RotationSpeed = ConfigurationManager.Instance.GetFloatValue(GROUND_SPEED_KEY, DEFAULT_GROUND_SPEED);
  }

  /// <summary>
  /// Starts the rotation
  /// </summary>
  public void StartRotating()
  {
    m_IsRotating = true;
  }

  /// <summary>
  /// Stops the rotation
  /// </summary>
  public void StopRotating()
  {
    m_IsRotating = false;
  }

  /// <summary>
  /// Initializes the spawning of new vegetation with a set of initial vegetation
  /// </summary>
  private void InitializeSpawn()
  {
    Vector3 spawnRotation = new Vector3(0f, 0f, SPAWN_ROTATION);
    // Starting from identity, the anchor turns 45 degrees before each piece after the first, so
    // the five pieces lie 45 degrees apart and span 180 degrees.
    m_RotationAnchor.rotation = Quaternion.identity;

    for (int i = 0; i < MAX_SPAWNED_VEGETATION; i++)
    {
      if (i > 0)
      {
        m_RotationAnchor.Rotate(spawnRotation);
      }

      SpawnVegetation();
    }
  }

  /// <summary>
  /// Spawns a new vegetation with a random prefab
  /// </summary>
  private void SpawnVegetation()
  {
    // do initializing checks
    if (m_InactiveVegetationPool.Count == 0)
    {
      // An empty pool gets a whole new batch instantiated, so the pool can grow past its first
      // size.
      FillPool();
    }

    // The pick is random among inactive pieces only; a piece on screen is never picked again until
    // despawned.
    int randomIndex = Random.Range(0, m_InactiveVegetationPool.Count);
    Transform spawnedObject = m_InactiveVegetationPool[randomIndex];
    m_InactiveVegetationPool.RemoveAt(randomIndex);
    m_ActiveVegetation.Enqueue(spawnedObject);

    spawnedObject.gameObject.SetActive(true);
    // The pose is set in world space before reparenting; setting Transform.parent keeps the world
    // pose, so the piece stays at the spawn anchor.
    spawnedObject.position = m_SpawnAnchor.position;
    spawnedObject.rotation = m_SpawnAnchor.rotation;
    spawnedObject.localScale = m_SpawnAnchor.localScale;
    spawnedObject.parent = m_ActiveVegetationParent;
  }

  /// <summary>
  /// Despawns the oldest vegetation that is currently present on the rotating ground
  /// </summary>
  private void DespawnOldestVegetation()
  {
    Transform oldestVegetation = m_ActiveVegetation.Dequeue();
    m_InactiveVegetationPool.Add(oldestVegetation);
    // The piece goes back under the pool parent and is deactivated, ready for SpawnVegetation to
    // reuse.
    oldestVegetation.parent = m_PoolParent;
    oldestVegetation.gameObject.SetActive(false);
  }

  /// <summary>
  /// Fills the pool with all the spawnable vegetation
  /// </summary>
  private void FillPool()
  {
    // create pool parent if it's not present yet
    if (m_PoolParent == null)
    {
      m_PoolParent = new GameObject("Pool Parent").GetComponent<Transform>();
      m_PoolParent.parent = this.transform;
    }

    // get the amount of vegetation to be spawned of each type of vegetation
    int vegetationPerType = Mathf.CeilToInt((float)MAX_SPAWNED_VEGETATION / m_VegetationPrefabNames.Length);

    // spawn the vegetation prefabs
    for (int i = 0; i < m_VegetationPrefabNames.Length; i++)
    {
      string path = VEGETATION_PREFAB_BASE_PATH + m_VegetationPrefabNames[i];
      Transform vegetationPrefab = Resources.Load<Transform>(path);

      // A prefab that fails to load is skipped, leaving the pool with fewer pieces.
      if (vegetationPrefab != null)
      {
        for (int j = 0; j < vegetationPerType; j++)
        {
          Transform newObject = Instantiate(vegetationPrefab);
          newObject.parent = m_PoolParent;
          newObject.gameObject.SetActive(false);
          m_InactiveVegetationPool.Add(newObject);
        }
      }
    }
  }
}
