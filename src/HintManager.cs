/*
 * Schedules and replays on-screen hints, each keyed by a string id. A Start call reuses the
 * HintData already held for that id or creates one, and plays the hint at once. Hand and pinch
 * hints take objects from pools, which are filled from Resources when empty. Update advances two
 * timers per hint. When the delay timer finishes, OnTimerDone replays the hint. When the tap timer
 * finishes, it ends an Animation-driven hint through OnItweenToComplete, the same handler iTween
 * calls for tweened hints. On completion a hint either restarts its delay or is removed by
 * StopHint, which hides pooled objects and returns them to their pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-hint state shared by every HintManager method, found by m_Id.
/// </summary>
public class HintData
{
    //DATA///////////////////////////////////////////
    public string m_Id;
    /// <summary>
    /// Started again after each completion. When it finishes, OnTimerDone replays the hint, which
    /// makes the hint repeat.
    /// </summary>
    public Timer m_Timer;
    public GameObject m_Hint;
    /// <summary>
    /// Holds the iTween arguments for PULSE and MOVE_TO. TAP and PINCH get an empty table, since
    /// Animation clips drive them instead.
    /// </summary>
    public Hashtable m_ItweenHashTable;
    public HintManager.eHintType m_HintType;
    /// <summary>
    /// The position the object is reset to each time a MOVE_TO or PULSE hint plays, so replays
    /// start from the same spot.
    /// </summary>
    public Vector3 m_InitialPosition;
    public Vector3 m_InitialScale;
    /// <summary>
    /// Created with zero and restarted with a clip length by PlayTapAnimation and
    /// PlayPinchAnimation. When it finishes, Update treats the hint as complete.
    /// </summary>
    public Timer m_TapTimer;
    public System.Action m_OnHintDoneCallBack;
    public System.Action m_UpdateCallback;
    /// <summary>
    /// Set from the OnTimerDoneCallback parameter. It runs each time a pinch or pulse hint starts
    /// playing.
    /// </summary>
    public System.Action m_OnPlayHintCallback;
    //DATA//////////////////////////////////////////

    public HintData(string id, float delay, GameObject hint, Hashtable itweenHashTable, HintManager.eHintType hintType, Vector3 initialPosition, Vector3 initialScale, System.Action updateCallback = null, System.Action OnHintDoneCallBack = null, System.Action OnTimerDoneCallback = null)
    {
        m_Id = id;
        m_Timer = new Timer(delay);
        m_Hint = hint;
        m_ItweenHashTable = itweenHashTable;
        m_HintType = hintType;
        m_InitialPosition = initialPosition;
        m_InitialScale = initialScale;
        m_TapTimer = new Timer(0f);
        m_UpdateCallback = updateCallback;
        m_OnHintDoneCallBack = OnHintDoneCallBack;
        m_OnPlayHintCallback = OnTimerDoneCallback;
    }

    /// <summary>
    /// Runs when the garbage collector reclaims the object, at an unpredictable time. It does not
    /// run when StopHint removes the entry.
    /// </summary>
    ~HintData()
    {
        //Dispose necessary stuffs: particular the timer, if you're deleting
        m_Timer.Stop();
    }
}

public class HintManager : SingletonComponent<HintManager>
{
    public enum eHintType
    {
        MOVE_TO,
        PULSE,
        TAP,
        PINCH,
    }

    /// <summary>
    /// Both prefab paths are loaded with Resources.Load when a pool is empty.
    /// </summary>
    private const string MOVE_TO_OBJECT_PREFAB = "Prefabs/Hints/HandSwipeSD";
    private const string PINCH_OBJECT_PREFAB = "Prefabs/Hints/HandPinchHintSD";
    private const string HAND_START_ANIMATION = "HandAppear";

    private const string HAND_SWIPE_IDLE_ANIMATION = "IdleForSwipe";
    private const string HAND_END_ANIMATION = "HandFadeOut";

    private const string HAND_TAP_ANIAMTION = "HandTap";

    //HAND PINCH//////////////////////////
    private const string HAND_PINCH_ANIAMTION = "HandPinchLoop";
    private const string HAND_PINCH_IN__ANIAMTION = "HandIn";
    private const string HAND_PINCH_OUT_ANIAMTION = "HandOut";
    //HAND PINCH//////////////////////////

    private readonly Vector3 HIDDEN_POSITION = new Vector3(-800, -800, 0);
    /// <summary>
    /// The punch amount passed to iTween.PunchScale for pulse hints.
    /// </summary>
    private readonly Vector3 PULSE_SCALE = new Vector3(1.5f, 1.5f, 1.5f);

    /// <summary>
    /// Active hints. The Start methods look up the id before adding, so each id normally has one
    /// entry.
    /// </summary>
    private List<HintData> m_Hints = new List<HintData>();
    /// <summary>
    /// Hand objects are shared by TAP and MOVE_TO hints. Pinch objects have their own pool.
    /// </summary>
    private List<GameObject> m_HandHintObjectPool = new List<GameObject>();
    private List<GameObject> m_PinchHintObjectPool = new List<GameObject>();
    private const float ITWEEN_TIME = 1.0f;

    private void Update()
    {
        for (int i = 0; i < m_Hints.Count; ++i)
        {
            HintData data = m_Hints[i];
            // The per-frame callback runs before the timers, so it sees the hint before any replay
            // or stop this frame.
            if (data != null && data.m_UpdateCallback != null)
                data.m_UpdateCallback();

            if (data.m_Timer != null)
            {
                data.m_Timer.Update();
                if (data.m_Timer.IsDone)
                    OnTimerDone(data);

                data.m_TapTimer.Update();
                // Completion can call StopHint, which removes this entry. The index then steps
                // back so the next hint is not skipped: with [A, B] and A removed at i = 0, B
                // moves to index 0 and the loop visits 0 again.
                if (data.m_TapTimer.IsDone)
                {
                    OnItweenToComplete(data.m_Id);
                    if (!m_Hints.Contains(data))
                        --i;
                }
            }
        }
    }

    /// <summary>
    /// With an existing id, the old object keeps its position and only the tap animation restarts.
    /// </summary>
    public void StartTapHint(Vector3 tapPostion, float delayTime, string Id)
    {
        Hashtable hashTable = iTween.Hash();
        HintData data = m_Hints.Find(x => x.m_Id == Id);
        if (data == null)
        {
            if (m_HandHintObjectPool.Count == 0)
                SpawnHandHint();

            // Takes the first pooled object; SpawnHandHint above guarantees one exists.
            GameObject obj = m_HandHintObjectPool[0];
            m_HandHintObjectPool.RemoveAt(0);
            obj.transform.position = tapPostion;
            // The initial position is read after the move, so it equals tapPostion.
            data = new HintData(Id, delayTime, obj, hashTable, eHintType.TAP, obj.transform.position, obj.transform.localScale);
            m_Hints.Add(data);
        }

        PlayTapAnimation(data);
    }

    /// <summary>
    /// Callbacks and position are stored only when the id is new. Calling again with an existing id
    /// ignores the new values.
    /// </summary>
    public void StartPinchHint(Vector3 pinchPostion, float delayTime, string Id, System.Action updateCallback = null, System.Action OnHintDoneCallBack = null, System.Action OnHintPlayedCallback = null)
    {
        Hashtable hashTable = iTween.Hash();
        HintData data = m_Hints.Find(x => x.m_Id == Id);
        if (data == null)
        {
            if (m_PinchHintObjectPool.Count == 0)
                SpawnPinchHint();

            GameObject obj = m_PinchHintObjectPool[0];
            m_PinchHintObjectPool.RemoveAt(0);
            obj.transform.position = pinchPostion;
            data = new HintData(Id, delayTime, obj, hashTable, eHintType.PINCH, obj.transform.position, obj.transform.localScale, updateCallback, OnHintDoneCallBack, OnHintPlayedCallback);
            m_Hints.Add(data);
        }

        PlayPinchAnimation(data);
    }

    /// <summary>
    /// The oncomplete entries make iTween call OnItweenToComplete on this object with Id when the
    /// punch finishes.
    /// </summary>
    public void StartPulseHint(GameObject pulseObject, float delayTime, string Id, System.Action updateCallback = null, System.Action OnHintDoneCallBack = null, System.Action OnHintPlayedCallback = null)
    {
        Hashtable hashTable = iTween.Hash(
            "amount", PULSE_SCALE,
            "time", ITWEEN_TIME,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "OnItweenToComplete",
            "oncompletetarget", this.gameObject,
            "oncompleteparams", Id);

        HintData data = m_Hints.Find(x => x.m_Id == Id);
        if (data == null)
        {
            data = new HintData(Id, delayTime, pulseObject, hashTable, eHintType.PULSE, pulseObject.transform.position, pulseObject.transform.localScale,updateCallback, OnHintDoneCallBack, OnHintPlayedCallback);
            m_Hints.Add(data);
        }
        else if (data.m_Hint == null)
        {
            m_Hints.Remove(data);
            data = new HintData(Id, delayTime, pulseObject, hashTable, eHintType.PULSE, pulseObject.transform.position, pulseObject.transform.localScale, updateCallback, OnHintDoneCallBack, OnHintPlayedCallback);
            m_Hints.Add(data);
        }

        PulseHint(data);
    }

    /// <summary>
    /// fromPosition is stored as the initial position, and the tween moves the hand to toPosition
    /// over ITWEEN_TIME with easeOutQuad.
    /// </summary>
    public void StartMoveToPositionHint(Vector3 fromPosition, Vector3 toPosition, string Id, float delayTime)
    {
        Hashtable hashTable = iTween.Hash(
            "position", toPosition,
            "time", ITWEEN_TIME,
            "easetype", iTween.EaseType.easeOutQuad,
            "oncomplete", "OnItweenToComplete",
            "oncompletetarget", this.gameObject,
            "oncompleteparams", Id);

        HintData data = m_Hints.Find(x => x.m_Id == Id);
        if (data == null)
        {
            if (m_HandHintObjectPool.Count == 0)
                SpawnHandHint();

            GameObject obj = m_HandHintObjectPool[0];
            m_HandHintObjectPool.RemoveAt(0);
            data = new HintData(Id, delayTime, obj, hashTable, eHintType.MOVE_TO, fromPosition, obj.transform.localScale);
            m_Hints.Add(data);
        }

        MoveToPositionHint(data);
    }

    /// <summary>
    /// The transform's scale and rotation are copied onto the hand after the call above, which has
    /// already added or found the entry. They stay until StopHint resets them.
    /// </summary>
    public void StartMoveToPositionHint(Transform fromPosition, Vector3 toPosition, string Id, float delayTime)
    {
        StartMoveToPositionHint(fromPosition.position, toPosition, Id, delayTime);
        HintData data = m_Hints.Find(x => x.m_Id == Id);
        data.m_Hint.transform.localScale = fromPosition.localScale;
        data.m_Hint.transform.localRotation = fromPosition.localRotation;
    }

    /// <summary>
    /// Does nothing for an unknown id. The entry is removed first, so later completion calls for
    /// this id find nothing.
    /// </summary>
    public void StopHint(string Id)
    {
        HintData data = m_Hints.Find(x => x.m_Id == Id);
        if (data != null)
        {
            m_Hints.Remove(data);
            if (data.m_Hint != null)
            {
                // Halts any running tween on the object so it does not keep moving after being
                // hidden.
                iTween.Stop(data.m_Hint);
                if (data.m_HintType == eHintType.TAP || data.m_HintType == eHintType.MOVE_TO || data.m_HintType == eHintType.PINCH)
                {
                    // Moving the object off-screen and resetting its transform lets the next hint
                    // taken from the pool start clean.
                    data.m_Hint.transform.position = HIDDEN_POSITION;
                    data.m_Hint.transform.localScale = Vector3.one;
                    data.m_Hint.transform.localRotation = Quaternion.identity;
                    data.m_Hint.GetComponent<Animation>().Stop();
                    if (data.m_HintType == eHintType.TAP || data.m_HintType == eHintType.MOVE_TO)
                        m_HandHintObjectPool.Add(data.m_Hint);
                    else if(data.m_HintType == eHintType.PINCH)
                        m_PinchHintObjectPool.Add(data.m_Hint);
                }

                // Pulse objects belong to the caller and are not pooled; only their scale is
                // restored.
                if (data.m_HintType == eHintType.PULSE)
                    data.m_Hint.transform.localScale = data.m_InitialScale;
            }
            if (data.m_UpdateCallback != null)
                data.m_UpdateCallback = null;
        }
    }

    //TAP//////////////////////////////////
    private void PlayTapAnimation(HintData data)
    {
        // The tap timer gets the clip's length, so completion fires when the tap clip ends.
        data.m_Hint.GetComponent<Animation>().Play(HAND_TAP_ANIAMTION);
        data.m_TapTimer.Start(data.m_Hint.GetComponent<Animation>()[HAND_TAP_ANIAMTION].length);
    }
    //TAP//////////////////////////////////

    //PINCH//////////////////////////////////
    private void PlayPinchAnimation(HintData data)
    {
        if (data.m_OnPlayHintCallback != null)
            data.m_OnPlayHintCallback();
        Animation anim = data.m_Hint.GetComponent<Animation>();
        anim.Play(HAND_PINCH_IN__ANIAMTION);
        anim.PlayQueued(HAND_PINCH_ANIAMTION);
        // The timer covers the in clip plus one pass of the loop clip. For example, 0.5 + 1.0
        // gives completion after 1.5 seconds, which then plays HandOut.
        data.m_TapTimer.Start(anim[HAND_PINCH_ANIAMTION].length + anim[HAND_PINCH_IN__ANIAMTION].length);   
    }
    //PINCH//////////////////////////////////

    //MOVE TO////////////////////////////////
    private void MoveToPositionHint(HintData data)
    {
        // HandAppear plays first and the idle clip is queued behind it. The position reset makes
        // each replay start from the from-point.
        data.m_Hint.GetComponent<Animation>().Play(HAND_START_ANIMATION);
        data.m_Hint.GetComponent<Animation>().PlayQueued(HAND_SWIPE_IDLE_ANIMATION);
        data.m_Hint.transform.position = data.m_InitialPosition;
        iTween.MoveTo(data.m_Hint, data.m_ItweenHashTable);
    }
    //MOVE TO////////////////////////////////

    //PULSE/////////////////////////////////
    private void PulseHint(HintData data)
    {
        if (data.m_OnPlayHintCallback != null)
            data.m_OnPlayHintCallback();
        data.m_Hint.transform.position = data.m_InitialPosition;
        // PunchScale uses the stored table, whose oncomplete routes back here with the id.
        iTween.PunchScale(data.m_Hint, data.m_ItweenHashTable);
    }
    //PULSE/////////////////////////////////

    //EVENTS////////////////////////////////
    private void OnItweenToComplete(object parameter)
    {
        // The parameter is the id, coming from oncompleteparams or passed by Update.
        string id = (string)parameter;
        HintData data = m_Hints.Find(x => x.m_Id == id);
        if (data != null)
        {
            if (data.m_OnHintDoneCallBack != null)
                data.m_OnHintDoneCallBack();

            // Stopping the tap timer keeps Update from firing completion again on the next frame.
            data.m_TapTimer.Stop();
            // If the delay timer's StartTime reads -1, the hint is stopped. Otherwise the delay
            // timer restarts and the hint replays when it finishes.
            if (data.m_Timer.StartTime == -1.0f)
                StopHint(data.m_Id);
            else
                data.m_Timer.Start();
            if (data.m_HintType == eHintType.MOVE_TO)
                data.m_Hint.GetComponent<Animation>().Play(HAND_END_ANIMATION);
            else if (data.m_HintType == eHintType.PINCH)
                data.m_Hint.GetComponent<Animation>().Play(HAND_PINCH_OUT_ANIAMTION);
        }
    }

    private void OnTimerDone(HintData data)
    {
        // Stopped before replaying so IsDone does not trigger another replay on the next frame.
        data.m_Timer.Stop();

        switch (data.m_HintType)
        {
            case eHintType.PULSE:
                PulseHint(data);
                break;

            case eHintType.TAP:
                PlayTapAnimation(data);
                break;

            case eHintType.PINCH:
                PlayPinchAnimation(data);
                break;

            case eHintType.MOVE_TO:
                MoveToPositionHint(data);
                break;
        }
    }
    //EVENTS////////////////////////////////

    private void SpawnHandHint()
    {
        // New objects are parented to the manager and start at the hidden position, the same state
        // StopHint leaves pooled objects in.
        GameObject obj = Instantiate(Resources.Load(MOVE_TO_OBJECT_PREFAB)) as GameObject;
        obj.transform.parent = transform;
        obj.transform.position = HIDDEN_POSITION;
        m_HandHintObjectPool.Add(obj);
    }

    private void SpawnPinchHint()
    {
        GameObject obj = Instantiate(Resources.Load(PINCH_OBJECT_PREFAB)) as GameObject;
        obj.transform.parent = transform;
        obj.transform.position = HIDDEN_POSITION;
        m_PinchHintObjectPool.Add(obj);
    }

}
