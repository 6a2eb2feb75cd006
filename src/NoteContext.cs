/*
 * Holds the per-note data that the note states work on: the intro and outro paths, the pulsing
 * container, the particle trail, the button, the sprite set and the point value. Static delegates
 * let states announce events to listeners such as the spawner without holding references to them.
 * Start picks a random sprite set, reads the point value and computes the movement time from the
 * intro path length. Initialize then enters the entering state, and RhythmOnBeat punches the
 * container's scale on each beat while the note is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoteContext : Context
{
    /// <summary>
    /// Every delegate here is static, so all notes share one invocation list per event and a
    /// subscriber hears from every note.
    /// </summary>
    public delegate void OnNoteMovedToMeter(int pointAmount);
    public static OnNoteMovedToMeter m_OnNoteMovedToMeter;
    public delegate void OnNoteTapped(bool isSpecialNote);
    public static OnNoteTapped m_OnNoteTapped;
    public delegate void OnNoteWaitingState();
    public static OnNoteWaitingState m_OnNoteWaitingState;
    public delegate void OnNoteCycleDone(NoteContext context);
    public static OnNoteCycleDone m_OnNoteCycleDone;
    public delegate void OnNoteLeaving();
    public static OnNoteLeaving m_OnNoteLeaving;

    public const float PUNCH_VALUE = 0.2f;

    public int m_PointAmount = 0;

    protected NotePathInfo m_BezierPathInfo;

    public BezierPath IntroPath { get { return m_BezierPathInfo.m_IntroPaths; } }
    public BezierPath OutroPath { get { return m_BezierPathInfo.m_OutroPath; } }

    /// <summary>
    /// Static and shared by all notes; it is NaN until the first Start, and each later Start
    /// overwrites it from its own intro path.
    /// </summary>
    protected static float m_MovementTime = float.NaN;
    public static float MovementTime { get { return m_MovementTime; } }

    [SerializeField] protected Transform m_PulsingContainer;
    public Transform PulsingContainer { get { return m_PulsingContainer; } }

    [SerializeField] protected ParticleSystem m_ParticleTrail;
    [SerializeField] protected List<NoteAlriLix> m_NoteAlriLixs = new List<NoteAlriLix>();
    [SerializeField] protected AlriLix m_NoteSprite;
    [SerializeField] protected bool m_IsSpecialNote;
    public bool IsSpecialNote { get { return m_IsSpecialNote; } }

    [SerializeField] protected UIButton m_Button;

    [SerializeField] protected AudioClip m_MoveToMeterSFX;

    protected NoteAlriLix m_NoteAlriLix;

    private Transform m_ProgressBarTransform;

    /// <summary>
    /// Write-only; it must be set before Start, which reads the intro path length from it.
    /// </summary>
    public NotePathInfo PathInfo
    {
        set
        {
            m_BezierPathInfo = value;
        }
    }

    public ParticleSystem ParticleTrail { get { return m_ParticleTrail; } }
    public Transform ProgressBarTransform { get { return m_ProgressBarTransform; } }

    public AudioClip MoveToMeterSFX { get { return m_MoveToMeterSFX; } }

    protected override void Start()
    {
        base.Start();

        SetUpPointValue();

        // Select a random note sprite
        int index = Random.Range(0, m_NoteAlriLixs.Count);
        // Random.Range with ints excludes the upper bound, so three entries give an index from 0
        // to 2; the list needs at least one entry.
        m_NoteAlriLix = m_NoteAlriLixs[index];

        // Get the path length (how long the note should stay moving along the path)
        float pathLength = m_BezierPathInfo.m_IntroPaths.Length;
        // Example: an intro path of length 3600 at speed 1800 gives a movement time of 2.
        m_MovementTime = pathLength/PrincessMinigameConstants.NOTE_SPEED_DEFAULT;

        SetNoteDefaultSprite();
    }

    public virtual void Initialize(Transform progressBarTransform)
    {
        // The stored transform is only exposed through ProgressBarTransform.
        m_ProgressBarTransform = progressBarTransform;
        SetCurrentState(eNoteStateId.ENTERING_STATE);
    }

    public virtual void RhythmOnBeat(object sender, params object[] args)
    {
        if (gameObject.activeSelf)
        {
            // Stops a punch still running from the last beat, then resets the scale so each punch
            // starts from the same base.
            iTween.Stop(m_PulsingContainer.gameObject);

            // Keep the sign of the note while we punch it (so it doesn't affect whether the note is mirrored or not)
            Vector3 originalScale = Vector3.one;
            originalScale.x *= Mathf.Sign(m_PulsingContainer.localScale.x);

            m_PulsingContainer.localScale = originalScale;

            Hashtable punchHash = new Hashtable();
            // The punch amount is 0.2 on x and y and 1 on z, over BEAT_PUNCH_TIME (0.3).
            punchHash.Add("amount", new Vector3(PUNCH_VALUE, PUNCH_VALUE, 1.0f));
            punchHash.Add("time", PrincessMinigameConstants.BEAT_PUNCH_TIME);

            iTween.PunchScale(m_PulsingContainer.gameObject, punchHash);
        }
    }

    /// <summary>
    /// Both sprite setters need m_NoteAlriLix, which Start chooses; before Start it is null.
    /// </summary>
    public void SetNotePushState()
    {
        m_NoteSprite.SwitchSprite(m_NoteAlriLix.m_NotePushed);
    }

    public void SetNoteDefaultSprite()
    {
        m_NoteSprite.SwitchSprite(m_NoteAlriLix.m_Note);
    }

    /// <summary>
    /// Only turns the button off; state and movement are left as they are.
    /// </summary>
    public void DisableButtons()
    {
        m_Button.SetEnabled(false);
    }

    private void SetUpPointValue()
    {
        // Special notes default to STAR_POINT (3) and normal notes to NORMAL_NOTE_POINT (1); when
        // a ConfigurationManager exists, its value for the matching key is used, with the constant
        // as fallback.
        if (m_IsSpecialNote)
        {
            if (ConfigurationManager.IsInstanceNull)
            {
                m_PointAmount = PrincessMinigameConstants.STAR_POINT;
            }
            else
            {
                m_PointAmount = ConfigurationManager.Instance.GetIntValue(PrincessMinigameConstants.CONFIG_STAR_POINT_COUNT, PrincessMinigameConstants.STAR_POINT);
            }
        }
        else
        {
            if (ConfigurationManager.IsInstanceNull)
            {
                m_PointAmount = PrincessMinigameConstants.NORMAL_NOTE_POINT;
            }
            else
            {
                m_PointAmount = ConfigurationManager.Instance.GetIntValue(PrincessMinigameConstants.CONFIG_NORMAL_NOTE_POINT_COUNT, PrincessMinigameConstants.NORMAL_NOTE_POINT);
            }
        }
    }
}
