using UnityEngine;
using System.Collections;

/// <summary>
/// Villain.
/// </summary>
public class Villain : MonoBehaviour
{
  /// <summary>
  /// The outro speed in degrees per second
  /// </summary>
  private const float OUTRO_SPEED = 20f;

  /// <summary>
  /// How long the villain's laugh lasts in seconds
  /// </summary>
  private const float LAUGH_TIME = 7f;

  /// <summary>
  /// Projectile launcher at the villain's ship
  /// </summary>
  [SerializeField]
  private VillanProjectileLauncher m_Launcher;

  [SerializeField]
  private Animation m_BodyAnimation;

  [SerializeField]
  private AnimationClip m_RunningClip;

  [SerializeField]
  private AnimationClip m_ThrowingClip;

  [SerializeField]
  private GameObject[] m_Pies;

  [SerializeField]
  private GameObject m_RotationAnchor;

  /// <summary>
  /// Sounds that may be played when the villain is throwing a pie
  /// </summary>
  [SerializeField]
  private AudioClip[] m_PieThrowSFX;

  /// <summary>
  /// Sounds that may be played when the villain is laughing at the puppet
  /// </summary>
  [SerializeField]
  private AudioClip[] m_VillianLaughSFX;

  private float m_ClipTime;

  private GameObject m_ActivePie;

  private Timer m_ThrowTimer = new Timer(0);

  private Timer m_DeactivatePieTimer = new Timer(0);

  private Timer m_VillianLaughTimer = new Timer(0f);

  /// <summary>
  /// Awake this instance.
  /// </summary>
  void Awake()
  {
    // set up throw timer
    m_ThrowTimer.StartTime = m_ThrowingClip.length;
    // Plain assignment replaces any earlier handler on these timers.
    m_ThrowTimer.m_OnDone = OnThrowComplete;

    // set up pie deactivation timer
    m_DeactivatePieTimer.StartTime = m_ThrowingClip.length * 0.5f;
    // The held pie hides halfway through the throw clip, the same half-clip delay the launcher
    // waits before activating the projectile.
    m_DeactivatePieTimer.m_OnDone = OnDeactivatePie;

    // attach throw event to launcher spawned event
    m_Launcher.ThrowAnimationTime = m_ThrowingClip.length;
    // The launcher turns spawn intervals counted in running loops into seconds with this length.
    m_Launcher.RunningAnimationTime = m_RunningClip.length;
    m_Launcher.OnItemSpawned += OnThrow;

    m_VillianLaughTimer.m_OnDone = PlayLaughSFX;
  }

  /// <summary>
  /// Unity Update method. Updates the timers.
  /// </summary>
  private void Update()
  {
    if (!PauseManager.Instance.IsPaused)
    {
      m_ThrowTimer.Update();
      m_DeactivatePieTimer.Update();
      m_VillianLaughTimer.Update();
    }
  }

  /// <summary>
  /// Raises the destroy event, unattaches events
  /// </summary>
  private void OnDestroy()
  {
    m_Launcher.OnItemSpawned -= OnThrow;
    // Stops the outro rotation tween on the anchor when the villain is destroyed.
    iTween.Stop(m_RotationAnchor);
  }

  /// <summary>
  /// Villain intro, starts laughing
  /// </summary>
  public void Intro()
  {
    // PlayLaughSFX re-arms its own timer, so a laugh repeats every LAUGH_TIME until Outro stops
    // it.
    PlayLaughSFX();
  }

  /// <summary>
  /// Villain flies off screen
  /// </summary>
  public void Outro()
  {
    // rotate faster to fly off screen
    Hashtable args = iTween.Hash("z", -0.25f, "speed", OUTRO_SPEED, "easeType", iTween.EaseType.linear);
    // iTween RotateBy takes fractions of a turn, so -0.25 is -90 degrees about z; at 20 degrees
    // per second that takes 4.5 s.
    iTween.RotateBy(m_RotationAnchor, args);

    // stop looping anything.
    m_VillianLaughTimer.Stop();
  }

  /// <summary>
  /// The item spawned callback which initializes item thrown animation
  /// </summary>
  /// <param name="projectile">Projectile that is spawned.</param>
  private void OnThrow(SpawnedObject projectile)
  {
    PlayThrowSFX();

    for (int i = 0; i < m_Pies.Length; i++)
    {
      // Prefix matching lets an instantiated copy, whose name gains a suffix, match its pie. If
      // several pies match, the last one wins.
      if (projectile.name.StartsWith(m_Pies[i].name))
      {
        m_ActivePie = m_Pies[i];
        m_ActivePie.SetActive(true);
      }
    }

    // save looping animation timepoint
    m_ClipTime = m_BodyAnimation[m_RunningClip.name].time + m_ThrowingClip.length;

    // play throwing animation
    m_BodyAnimation.CrossFade(m_ThrowingClip.name);

    // start timers for cross fading back to running animation
    // and for hiding the held pie
    m_ThrowTimer.Restart();
    m_DeactivatePieTimer.Restart();
  }

  /// <summary>
  /// Callback for after the throwing animation is complete
  /// </summary>
  private void OnThrowComplete()
  {
    // Also hides the pie in case the deactivation timer has not fired yet.
    OnDeactivatePie();

    // play and crossfade running animation
    m_BodyAnimation[m_RunningClip.name].time = m_ClipTime % m_BodyAnimation[m_RunningClip.name].length
      + m_ThrowTimer.DoneTimeOver;
    m_BodyAnimation.CrossFade(m_RunningClip.name);
  }

  /// <summary>
  /// Callback for deactivating the thrown pie
  /// </summary>
  private void OnDeactivatePie()
  {
    if (m_ActivePie != null)
    {
      m_ActivePie.SetActive(false);
      m_ActivePie = null;
    }
  }

  /// <summary>
  /// Play a random throwSFX from the available array
  /// </summary>
  private void PlayThrowSFX()
  {
    int index = Random.Range(0, m_PieThrowSFX.Length);
    AudioManager.Instance.PlaySFX(m_PieThrowSFX[index]);
  }

  /// <summary>
  /// Play a random laughSFX from the available array
  /// </summary>
  private void PlayLaughSFX()
  {
    int index = Random.Range(0, m_VillianLaughSFX.Length);
    AudioManager.Instance.PlaySFX(m_VillianLaughSFX[index]);
    // Re-arms the timer so laughing keeps looping.
    m_VillianLaughTimer.Start(LAUGH_TIME);
  }
}
