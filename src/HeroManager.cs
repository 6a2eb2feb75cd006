using UnityEngine;

/// <summary>
/// Hero manager.
/// </summary>
public class HeroManager : JumpCollectionManager
{
  /// <summary>
  /// The ground.
  /// </summary>
  [SerializeField]
  protected Ground m_Ground;

  /// <summary>
  /// The villain.
  /// </summary>
  [SerializeField]
  protected Villain m_Villain;

  /// <summary>
  /// Init this instance.
  /// </summary>
  public override void InitManager()
  {
    base.InitManager();

    // Ground rotation and the villain's laughing start only after the base setup.
    m_Ground.StartRotating();
    m_Villain.Intro();
  }

  /// <summary>
  /// Destroy this instance.
  /// </summary>
  public override void DestroyManager()
  {
    base.DestroyManager();

    // stop various rotations and animations
    m_Ground.StopRotating();
    // Runs after the base has stopped the jumper and the spawners.
    m_Villain.Outro();
  }
}
