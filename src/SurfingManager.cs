/*
 * Runs the surfing minigame's scenery and outro. InitManager parents the surfboard to a named
 * child of the current puppet and starts the background, water and wave; DestroyManager hands the
 * board back to the island. OutroSequence starts a timer that slides the wave to its end position;
 * once a quarter of that time has passed, it starts the puppet along a Bezier path and tweens the
 * island in. The callback fires when the outro clip finishes, after water scrolling stops. Both
 * timers advance only while unpaused.
 */
using UnityEngine;
using System.Collections;

public class SurfingManager : JumpCollectionManager {

    public const string PUPPET_SURFBOARD_ANCHOR_NAME = "NullSurfBoard";
    public const float WAVE_OUTRO_LENGTH = 1f;
    public const float WAVE_OUTRO_PERCENTAGE = 0.25f;
    public const float LANDING_BUFFER_PERCENTAGE = 0.1f;
    private const string SURFING_OUTRO_ANIMATION_NAME = "SurfPayOffOutro";

    [SerializeField]
    protected ScrollingBackgroundManager m_BackgroundManager;
    [SerializeField]
    protected WaterScroller m_WaterScroller;
    [SerializeField]
    protected Animation m_Wave;
    [SerializeField]
    protected Transform m_PuppetAnchor;
    [SerializeField]
    protected Transform m_Surfboard;
    protected Transform m_PuppetSurfboardAnchor;

    [Header("Outro")]
    [SerializeField]
    protected BezierPath m_PuppetPath;
    [SerializeField]
    protected Transform m_Island;
    [SerializeField]
    protected Transform m_IslandEndPosition;
    [SerializeField]
    protected Transform m_WaveEndPosition;
    [SerializeField]
    protected AudioClip m_SurfOutroSFX;
    
    private Vector3 m_WaveStartPosition;
    private System.Action m_OutroSequenceComplete;

    /// <summary>
    /// Fixed 1 s timer driving the wave slide; its Ratio feeds the Lerp in OnWaveAnimationUpdate.
    /// </summary>
    private Timer m_WaveOutroTimer = new Timer(WAVE_OUTRO_LENGTH);
    /// <summary>
    /// Duration is set when puppet movement starts, from the outro clip time still left.
    /// </summary>
    private Timer m_PuppetMovementTimer = new Timer(0f);

    private void Update()
    {
        if (!PauseManager.Instance.IsPaused)
        {
            m_WaveOutroTimer.Update();
            m_PuppetMovementTimer.Update();
        }
    }
    public override void InitManager()
    {
        base.InitManager();

        // The board follows the puppet by being reparented under this child, so the puppet needs a
        // child with exactly this name.
        m_PuppetSurfboardAnchor = GenericFunctions.FindChildRecursively(DressUpFlowManager.Instance.CurrentPuppet.transform, PUPPET_SURFBOARD_ANCHOR_NAME);
        m_Surfboard.parent = m_PuppetSurfboardAnchor;

        m_BackgroundManager.StartScrolling(-1f, -1f);
        m_WaterScroller.StartScrolling();
        m_Wave.gameObject.SetActive(true);
        m_Wave.Play();
    }

    public override void DestroyManager()
    {
        base.DestroyManager();

        m_Surfboard.parent = m_Island;
        iTween.Stop(m_Island.gameObject);
    }

    public void OutroSequence(System.Action callback)
    {
        m_OutroSequenceComplete = callback;

        // Path points are computed before the puppet timer starts sampling them.
        m_PuppetPath.PreCalculatePoints();
        // Captured so the wave Lerp starts from wherever the wave currently is.
        m_WaveStartPosition = m_Wave.transform.position;

        m_WaveOutroTimer.m_OnUpdate = OnWaveAnimationUpdate;

        m_WaveOutroTimer.Start();
        DressUpFlowManager.Instance.PuppetAnimationPlayer.PlayAnimation(SURFING_OUTRO_ANIMATION_NAME, WrapMode.ClampForever, false, 1f, OnAnimationComplete);

        AudioManager.Instance.PlaySFX(m_SurfOutroSFX);
    }

    private void OnWaveAnimationUpdate()
    {
        // The island tween count keeps this from starting the puppet and island moves again on
        // each update while the island is tweening.
        if(m_WaveOutroTimer.TimeSpent > (WAVE_OUTRO_PERCENTAGE * m_WaveOutroTimer.StartTime) && iTween.Count(m_Island.gameObject) == 0)
        {
            StartPuppetMovement();
            StartIslandIntro();
        }
        m_Wave.transform.position = Vector3.Lerp(m_WaveStartPosition, m_WaveEndPosition.position, m_WaveOutroTimer.Ratio);
    }

    private void StartPuppetMovement()
    {
        // Clears the jumper's IsMovingPuppet flag before the path takes over placing the puppet
        // through MovePuppetTo.
        m_Jumper.IsMovingPuppet = false;

        float outroAnimationLength = DressUpFlowManager.Instance.PuppetAnimationPlayer.GetClipLength(SURFING_OUTRO_ANIMATION_NAME);
        //The subtraction is to land at the end with a little bit of buffer
        float movementTime = outroAnimationLength - m_WaveOutroTimer.TimeSpent - (LANDING_BUFFER_PERCENTAGE * outroAnimationLength);
        // Example: a 4 s outro clip and 0.25 s spent on the wave timer give 4 - 0.25 - 0.4 = 3.35
        // s of movement.
        m_PuppetMovementTimer.StartTime = movementTime;
        m_PuppetMovementTimer.m_OnUpdate += OnPuppetMovementUpdate;
        m_PuppetMovementTimer.Start();
    }

    private void OnPuppetMovementUpdate()
    {
        // Places the puppet each update at the path point for the movement timer's current Ratio,
        // in world space.
        DressUpFlowManager.Instance.MovePuppetTo(m_PuppetPath.GetPointOnPath(m_PuppetMovementTimer.Ratio, Space.World));
    }

    private void StartIslandIntro()
    {
        // Moves the island to the end transform over the same 1 s as the wave, easing out.
        System.Collections.Hashtable ht = iTween.Hash("position", m_IslandEndPosition, "islocal", false,
                                                      "time", WAVE_OUTRO_LENGTH, "easeType", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(m_Island.gameObject, ht);

    }

    private void OnAnimationComplete(string animationName)
    {
        // Other clips finishing are ignored; only the outro clip ends the sequence, and only when
        // a callback was given.
        if (animationName == SURFING_OUTRO_ANIMATION_NAME && m_OutroSequenceComplete != null)
        {
            m_WaterScroller.StopScrolling();
            m_OutroSequenceComplete();
        }
    }
}
