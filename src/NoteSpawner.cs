/*
 * Pools normal and star notes and releases them one at a time, with one star after each run of
 * normal notes whose length is set by the spawn rate. Awake creates the notes up front. SpawnNote
 * hands them out from the front of each pool, and notes return to the end of their pool when they
 * report their cycle done through the static NoteContext delegate. StopSpawning blocks further
 * spawns, disables the buttons of pooled notes and fades all note renderers out with an iTween
 * value tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoteSpawner : MonoBehaviour
{
    /// <summary>
    /// Awake builds NUMBER_NOTE_POOL + 1 notes of each kind, which is 6 normal and 6 star notes.
    /// </summary>
    public const int NUMBER_NOTE_POOL = 5;

    [SerializeField] protected GameObject m_StarNotePrefab = null;
    [SerializeField] protected GameObject m_NormalNotePrefab = null;
    [SerializeField] protected NotePathInfo m_NotePathInfo;
    [SerializeField] protected Transform m_NoteParentTranform = null;
    [SerializeField] protected Transform m_MoveToProgressBarTransform = null;

    protected List<NoteContext> m_NormalNotePool = new List<NoteContext>();
    protected List<NoteContext> m_StarNotePool = new List<NoteContext>();
    /// <summary>
    /// Collects the renderers of every note ever created, including notes made on demand, so
    /// FadeNotes reaches all of them.
    /// </summary>
    protected List<MeshRenderer> m_NoteMeshRenderers = new List<MeshRenderer>();

    private bool m_IsAbleToSpawn = true;

    /// <summary>
    /// Counts the normal notes since the last star; SpawnNote resets it to 0 when it sends a star.
    /// </summary>
    private int m_NumberNormalNotes = 0;
    private int m_NumberToStarNoteSpawnRate = PrincessMinigameConstants.NOTE_SPECIAL_SPAWN_RATE_DEFAULT;

    private void Awake()
    {
        for (int i = 0; i < (NUMBER_NOTE_POOL + 1); ++i)
        {
            CreateNormalNote();
            CreateStarNote();
        }

        if (!ConfigurationManager.IsInstanceNull)
        {
            // A rate from configuration replaces the default of 4 only when a ConfigurationManager
            // exists.
            m_NumberToStarNoteSpawnRate = ConfigurationManager.Instance.GetIntValue(PrincessMinigameConstants.CONFIG_STAR_SPAWN_RATE, PrincessMinigameConstants.NOTE_SPECIAL_SPAWN_RATE_DEFAULT);
        }

        // Pre-calculate the path lengths in case some of the values change later on
        // (if we don't do this, some state will be garbage)
        m_NotePathInfo.m_IntroPaths.PreCalculatePoints();
        m_NotePathInfo.m_OutroPath.PreCalculatePoints();

        // The subscription is static, so OnDestroy removes it to stop a destroyed spawner from
        // being called.
        NoteContext.m_OnNoteCycleDone += OnNoteCycleComplete;
    }

    private void OnDestroy()
    {
        NoteContext.m_OnNoteCycleDone -= OnNoteCycleComplete;
    }

    public void SpawnNote()
    {
        if (m_IsAbleToSpawn == false)
        {
            return;
        }

        // With rate 4, calls one to four spawn normal notes and raise the count to 4, and the
        // fifth call spawns a star and resets the count, giving N N N N S; a rate of 0 or less
        // makes every spawn a star.
        if (m_NumberNormalNotes >= m_NumberToStarNoteSpawnRate)
        {
            InitializeStarNote();
            m_NumberNormalNotes = 0;
        }
        else if (m_NumberNormalNotes < m_NumberToStarNoteSpawnRate)
        {
            m_NumberNormalNotes++;
            InitializeNormalNote();
        }
    }

    public void StopSpawning()
    {
        m_IsAbleToSpawn = false;

        // Only the notes sitting in the pools at this moment have their buttons disabled.
        foreach (NoteContext note in m_StarNotePool)
        {
            note.DisableButtons();
        }

        foreach (NoteContext note in m_NormalNotePool)
        {
            note.DisableButtons();
        }

        // FadeNotes is named by string as the tween's onupdate callback on this GameObject, so
        // renaming it breaks the fade; the value runs from 0 to 1 over 0.5 seconds.
        Hashtable tweenHash = iTween.Hash("from", 0.0f,
                                    "to", 1.0f,
                                    "time", 0.5f,
                                    "easetype", iTween.EaseType.easeOutQuad,
                                    "onupdate", "FadeNotes",
                                    "onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, tweenHash);
    }

    private void CreateStarNote()
    {
        NoteContext note = Instantiate(m_StarNotePrefab).GetComponent<NoteContext>();

        MeshRenderer[] renderers = note.GetComponentsInChildren<MeshRenderer>();
        m_NoteMeshRenderers.AddRange(renderers);

        note.PathInfo = m_NotePathInfo;

        // New notes start parked at the parent's origin, and OnNoteCycleComplete puts returned
        // notes back there.
        note.gameObject.transform.parent = m_NoteParentTranform;
        note.gameObject.transform.localPosition = Vector3.zero;

        m_StarNotePool.Add(note);
    }

    private void CreateNormalNote()
    {
        NoteContext note = Instantiate(m_NormalNotePrefab).GetComponent<NoteContext>();
        MeshRenderer[] renderers = note.GetComponentsInChildren<MeshRenderer>();
        m_NoteMeshRenderers.AddRange(renderers);

        note.PathInfo = m_NotePathInfo;

        note.gameObject.transform.parent = m_NoteParentTranform;
        note.gameObject.transform.localPosition = Vector3.zero;

        m_NormalNotePool.Add(note);
    }

    private void InitializeNormalNote()
    {
        // An empty pool grows by one note, which is handed out at once.
        if (m_NormalNotePool.Count <= 0)
        {
            CreateNormalNote();
        }

        // Takes the oldest note; returned notes join the end, so each pool works as a queue.
        m_NormalNotePool[0].Initialize(m_MoveToProgressBarTransform);
        m_NormalNotePool.RemoveAt(0);
    }

    private void InitializeStarNote()
    {
        if (m_StarNotePool.Count <= 0)
        {
            CreateStarNote();
        }

        m_StarNotePool[0].Initialize(m_MoveToProgressBarTransform);
        m_StarNotePool.RemoveAt(0);
    }

    private void OnNoteCycleComplete(NoteContext context)
    {
        if (context.IsSpecialNote)
        {
            m_StarNotePool.Add(context);
        }
        else
        {
            m_NormalNotePool.Add(context);
        }

        // Resets the note's own transform only; the PulsingContainer scale stays as the states
        // last set it.
        context.gameObject.transform.localPosition = Vector3.zero;
        context.gameObject.transform.localScale = Vector3.one;
    }

    private void FadeNotes(float ratio)
    {
        foreach (MeshRenderer renderer in m_NoteMeshRenderers)
        {
            Color currentColour = renderer.material.color;
            // Alpha falls as the tween ratio rises: ratio 0.25 gives alpha 0.75, and ratio 1 makes
            // the notes fully transparent.
            currentColour.a = Mathf.Lerp(1.0f, 0.0f, ratio);

            renderer.material.color = currentColour;
        }
    }
}
