using UnityEngine;

/// <summary>
/// A manager class for jump collection minigames
/// </summary>
public class JumpCollectionManager : MonoBehaviour
{
  /// <summary>
  /// The amount of objects the puppet needs to collect in order to win.
  /// </summary>
  private const int OBJECTS_TO_WIN = 10;

  /// <summary>
  /// The minimum count to play an object hit motivation VO.
  /// </summary>
  private const int MIN_MOTIVATION_OBJECT_COUNT = 3;

  /// <summary>
  /// The maximum count to play an object hit motivation VO.
  /// </summary>
  private const int MAX_MOTIVATION_OBJECT_COUNT = 5;

  [SerializeField]
  protected JumpCollectionView m_JumpCollectionView;

  [SerializeField]
  protected FillProgressionBar m_ProgressBar;

  /// <summary>
  /// The prefab spawners.
  /// </summary>
  [SerializeField]
  protected PrefabSpawner[] m_Spawners;

  /// <summary>
  /// The jumper.
  /// </summary>
  [SerializeField]
  protected Jumper m_Jumper;

  /// <summary>
  /// The object hit sfx.
  /// </summary>
  [SerializeField]
  private AudioClip m_ObjectHitSFX;

  /// <summary>
  /// The total objects hit.
  /// </summary>
  private int m_ObjectsHit;

  /// <summary>
  /// The motivation trigger count.
  /// </summary>
  private int m_MotivationTriggerCount;

  /// <summary>
  /// Handle cleaning up when this instance is destroyed
  /// </summary>
  private void OnDestroy()
  {
    // DestroyManager can run both when called directly and here; removing handlers that are not
    // attached does nothing.
    DestroyManager();
  }

  /// <summary>
  /// Initialize the listeners
  /// </summary>
  public virtual void InitManager()
  {
    // start spawning the spawnable prefabs
    if (m_Spawners != null && m_Spawners.Length > 0)
    {
      for (int i = 0; i < m_Spawners.Length; i++)
      {
        // false: no object spawns immediately, only after the first interval.
        m_Spawners[i].StartSpawningObjects(false);
      }
    }

    // start listening changes on the jumper object
    m_Jumper.Initialize();
    m_Jumper.CanJump = true;
    m_Jumper.IsMovingPuppet = true;
    m_Jumper.OnSpawnedObjectHitCallback += OnSpawnedObjectHit;

    // create motivation trigger count
    SetMotivationTriggerCounter();
  }

  /// <summary>
  /// Remove listeners
  /// </summary>
  public virtual void DestroyManager()
  {
    // OnComplete ends any jump in progress before jumping is disabled.
    m_Jumper.OnComplete();
    m_Jumper.CanJump = false;
    m_Jumper.IsMovingPuppet = false;
    m_Jumper.OnSpawnedObjectHitCallback -= OnSpawnedObjectHit;
    // OnJumpEnd is only attached in OnAllObjectsHit; it is removed here in case the game is torn
    // down mid-jump.
    m_Jumper.OnJumpEndCallback -= OnJumpEnd;

    // stop spawning the spawnable prefabs
    if (m_Spawners != null && m_Spawners.Length > 0)
    {
      for (int i = 0; i < m_Spawners.Length; i++)
      {
        m_Spawners[i].StopSpawningObjects(null);
      }
    }
  }

  /// <summary>
  /// Callback that is triggered when a spawned object is hit.
  /// </summary>
  /// <param name="spawnedObject">Spawned object</param>
  protected virtual void OnSpawnedObjectHit(SpawnedObject spawnedObject)
  {
    // play SFX
    AudioManager.Instance.PlaySFX(m_ObjectHitSFX);

    m_JumpCollectionView.RestartInactivityTimers(false);

    PlayObjectHitMotivationVO();

    // Update progress
    m_ObjectsHit++;
    // The float cast avoids integer division: 4 hits give 0.4 rather than 0.
    m_ProgressBar.UpdateFill(m_ObjectsHit / (float)OBJECTS_TO_WIN);

    // Equality means the win fires exactly once, at the tenth hit; any later hit pushes the fill
    // past 1 without firing again.
    if (m_ObjectsHit == OBJECTS_TO_WIN)
    {
      OnAllObjectsHit();
    }
  }

  /// <summary>
  /// Make sure we go back to idle before ending
  /// </summary>
  protected virtual void OnAllObjectsHit()
  {
    // Stop spawning the spawnable prefabs.
    if (m_Spawners != null && m_Spawners.Length > 0)
    {
      for (int i = 0; i < m_Spawners.Length; i++)
      {
        m_Spawners[i].StopSpawningObjects(null);
      }
    }

    // No new jumps, so the jumper can only settle back to READY.
    m_Jumper.CanJump = false;

    // Player is currently jumping wait until it's back to idle to End minigame
    if (m_Jumper.JumpState != Jumper.eJumpStates.READY)
    {
      // Completion waits for the current jump to land.
      m_Jumper.OnJumpEndCallback += OnJumpEnd;
    }
    else
    {
      OnJumpEnd();
    }
  }

  /// <summary>
  /// Raises the jump end event.
  /// </summary>
  protected void OnJumpEnd()
  {
    // Trigger payoff.
    GetComponent<CustomMinigameView>().MinigameCompleted();
  }

  /// <summary>
  /// Plays the object hit motivation VO.
  /// </summary>
  protected virtual void PlayObjectHitMotivationVO()
  {
    // The VO fires when the count is a multiple of the trigger. With trigger 4 it plays at hit 4;
    // if the re-roll gives 3, the next one is at hit 6, not 7.
    if (m_ObjectsHit >= m_MotivationTriggerCount && (m_ObjectsHit % m_MotivationTriggerCount == 0))
    {
      SetMotivationTriggerCounter();
      m_JumpCollectionView.PlayMotivationVOs();
    }
  }

  /// <summary>
  /// Sets the motivation trigger counter.
  /// </summary>
  protected void SetMotivationTriggerCounter()
  {
    // The integer Random.Range excludes its upper bound, so the +1 gives 3 to 5 inclusive.
    m_MotivationTriggerCount = Random.Range(MIN_MOTIVATION_OBJECT_COUNT, MAX_MOTIVATION_OBJECT_COUNT + 1);
  }
}
