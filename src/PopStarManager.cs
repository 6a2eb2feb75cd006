/*
 * Runs the key-matching round of this minigame. On each spawn beat from the song manager it
 * activates a set of piano keys, and a fade timer lasting a configured number of beats drains
 * their highlight until they deactivate. Pressing every key of a set in time earns one set, moves
 * the meter toward the target and makes later sets larger. When the meter is full the puppet
 * stops, timers are cleared and the keyboard returns under this object.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PopStarManager : Observer
{
    private const string PARTICLE_SYSTEM_PATH     = "Prefabs/GameScene/Common/StarAnimations/ClickParticle";
    /// <summary>
    /// Keys per set by progress: 1 before any set is finished, 2 after one or two, 3 from the third
    /// on.
    /// </summary>
    private const int    FIRST_PROGRESSION_NOTES_TO_SPAWN  = 1;
    private const int    SECOND_PROGRESSION_NOTES_TO_SPAWN = 2;
    private const int    THIRD_PROGRESSION_NOTES_TO_SPAWN  = 3;
    private const int    FIRST_PROGRESSION_BAR_COUNT       = 1;
    private const int    THIRD_PROGRESSION_BAR_COUNT       = 3;
    private const string PIANO_PARENT_OBJECT_NAME          = "NullPiano";
    private const int    FADE_BEAT_COUNT             = 4;
    private const int    NUMBER_KEYS_TO_SELECT       = 3;
    private const int    SETS_NEEDED_TO_WIN          = 10;
    public  const string HINT_ID                     = "PopStarHint";

    /// <summary>
    /// Added to a key's world position so the tap hint sits off the key.
    /// </summary>
    private readonly Vector3 HINT_OFFSET = new Vector3(20f, -79f, -1f);

    public delegate void OnGoodKeyClicked();

    public enum eKeyColours
    {
        BLUE  , 
        PURPlE,
        GREEN,
        ORANGE,
        PINK,
        RED
    }
    
    [SerializeField] protected PopStarView                  m_PopStarView;
    [SerializeField] protected FillProgressionBar           m_Meter;
    [SerializeField] protected PopStarPianoKeyPicker        m_KeyPicker;
    [SerializeField] protected PopStarSongManager                   m_MusicController;
    [SerializeField] protected PopStarStarCounters               m_StarCounter;
    [SerializeField] protected Transform                    m_KeyboardSprite;
    [SerializeField] protected AudioClip[]                  m_KeyboardWrongKeySFX;

    private List<PopStarPianoKey>             m_SelectedKeys;
    
    private int             m_SetsEarned;
    private int             m_SetsNeededToWin;
    private int             m_NumberSelectedKeysClicked;
    private int             m_BarsCompleted;
    /// <summary>
    /// Set by StartHint and cleared on the first correct press, so hints appear on new sets only
    /// until the player hits a right key.
    /// </summary>
    private bool            m_CanShowHints;

    private int             m_PointsEarnedPerSuccess = 1;

    public OnGoodKeyClicked m_OnGoodKeyClicked;

    private Timer           m_FadeTimer                 = new Timer(0);

    public PopStarSongManager MusicController
    {
        get { return m_MusicController; }
    }

    private void Update()
    {
        m_FadeTimer.Update();
    }

    /// <summary>
    /// The keyboard is parented under the puppet in Init, so it is destroyed explicitly rather than
    /// with this object.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_SelectedKeys != null)
        {
            m_SelectedKeys.Clear();
            m_SelectedKeys = null;
        }

        if (m_KeyboardSprite != null)
        {
            Destroy(m_KeyboardSprite.gameObject);
            m_KeyboardSprite = null;
        }
    }

    /// <summary>
    /// Resets the round, reads the target set count from configuration, links the meter's filled
    /// callback to the view's completion, starts the song and hangs the keyboard at the puppet's
    /// piano node.
    /// </summary>
    public void Init()
    {
        m_SelectedKeys = new List<PopStarPianoKey>();

        m_SetsEarned = 0;
        m_SetsNeededToWin = ConfigurationManager.Instance.GetIntValue("PopStar_NumberChordsToFind", SETS_NEEDED_TO_WIN);
        m_NumberSelectedKeysClicked = 0;

        m_Meter.Init();
        m_Meter.m_OnMeterFilled = new FillProgressionBar.OnMeterFilled(GetComponent<PopStarView>().MinigameCompleted);

        m_StarCounter.Init();
        m_KeyPicker.Init();

        m_MusicController.Initialize();
        m_MusicController.StartProgression();

        SetUpTimers();

        m_KeyboardSprite.parent = GenericFunctions.FindChildRecursively(
            SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.transform, PIANO_PARENT_OBJECT_NAME);
        
        m_KeyboardSprite.localPosition = Vector3.zero;
        m_KeyboardSprite.gameObject.SetActive(true);

        // When the start clip ends, PlayLoopingAnimation switches the puppet to the looping clip.
        SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PopStarStartToPlay", WrapMode.Once,  false,1, PlayLoopingAnimation);
    }

    public override void OnNotify(ISubject aSubject, object aArgs)
    {
        base.OnNotify(aSubject, aArgs);

        // Only key-down events matter. A selected, activated key scores; an inactive key plays a
        // wrong sound; a selected key no longer activated is ignored.
        if(aSubject is PopStarPianoKey && (UIState)aArgs == UIState.eButtonDown)
        {
            m_PopStarView.RestartInactivityTimers(false);
            PopStarPianoKey key = aSubject as PopStarPianoKey;
            if ( m_SelectedKeys.Contains(key) && key.IsActivated)
            {
                SpawnKeyClickedParticleSystem(key.transform.position);
                OnSelectedKeyClicked(key);
            }
            else if(!key.IsActivated)
            {
                PlayRandomWrongKeySFX();
            }
        }
    }

    public void StartHint()
    {
        m_CanShowHints = true;
    }

    private void SpawnKeyClickedParticleSystem(Vector3 keyPosition)
    {
        GameObject particleSystemHost = Instantiate(Resources.Load(PARTICLE_SYSTEM_PATH)) as GameObject;
        particleSystemHost.transform.parent        = transform.parent;
        // Puts the particles in front of the keys; the key's world position is used as a local
        // position under this object's parent.
        keyPosition.z                              = -20;
        particleSystemHost.transform.localPosition = keyPosition;
        particleSystemHost.GetComponent<StarAnimationParticleSystem >().PlayParticleSystem(OnKeyParticleClickDone);
    }

    private void OnKeyParticleClickDone(StarAnimationParticleSystem item)
    {
        Destroy(item.gameObject);
    }

    private void OnFadeTimerUpdate()
    {
        foreach (PopStarPianoKey key in m_SelectedKeys)
        {
            key.UpdateActiveRatio(m_FadeTimer.Ratio);
        }
    }

    /// <summary>
    /// Runs when a set fades out unanswered and also after a completed set, clearing keys, hint,
    /// press count and stars.
    /// </summary>
    private void OnFadeTimerFinished()
    {
        m_KeyPicker.DeactivateAllKeys();
        SingletonComponent<HintManager>.Instance.StopHint(HINT_ID);
        m_NumberSelectedKeysClicked = 0;
        m_StarCounter.Reset();
    }
    
    /// <summary>
    /// Called on each spawn beat; picks the next set by m_BarsCompleted and restarts the fade for
    /// it.
    /// </summary>
    private void OnInactiveTimerFinished()
    {
        //new selection
        if(m_BarsCompleted < FIRST_PROGRESSION_BAR_COUNT)
        {
            m_SelectedKeys = m_KeyPicker.ShuffleKeys(FIRST_PROGRESSION_NOTES_TO_SPAWN);
        }
        else if(m_BarsCompleted >= FIRST_PROGRESSION_BAR_COUNT && m_BarsCompleted < THIRD_PROGRESSION_BAR_COUNT)
        {
            m_SelectedKeys = m_KeyPicker.ShuffleKeys(SECOND_PROGRESSION_NOTES_TO_SPAWN);
        }
        else
        {
            m_SelectedKeys = m_KeyPicker.ShuffleKeys(THIRD_PROGRESSION_NOTES_TO_SPAWN);
        }

        if ( m_CanShowHints )
            SpawnRandomClickHint();

        m_FadeTimer.Restart();
    }

    private void SpawnRandomClickHint()
    {
        int rand = Random.Range(0, m_SelectedKeys.Count);
        PopStarPianoKey key = m_SelectedKeys[rand];
        SingletonComponent<HintManager>.Instance.StartTapHint(key.transform.position + HINT_OFFSET, 0f, HINT_ID);
    }

    /// <summary>
    /// Counts the press, shows a star in the key's colour and stops hints; when the count reaches
    /// the set size the set is scored.
    /// </summary>
    private void OnSelectedKeyClicked(PopStarPianoKey key)
    {
        m_NumberSelectedKeysClicked++;
        m_StarCounter.ShowStar(m_NumberSelectedKeysClicked, key.KeyColour);
        SingletonComponent<HintManager>.Instance.StopHint(HINT_ID);
        m_CanShowHints = false;

        if (m_OnGoodKeyClicked != null)
        {
            m_OnGoodKeyClicked();
        }

        if (m_NumberSelectedKeysClicked == m_SelectedKeys.Count)
        {
            m_BarsCompleted++;
            PlayAllKeysClickedVOs();

            m_KeyPicker.DeactivateAllKeys();
            m_NumberSelectedKeysClicked = 0;
            m_SetsEarned += m_PointsEarnedPerSuccess;
            // The timer is stopped so its done callback cannot run again; the same cleanup is
            // called directly instead.
            m_FadeTimer.Stop();
            OnFadeTimerFinished();
            
            // E.g. 5 sets of 10 give 0.5. A configured target of 0 makes the float division
            // infinite, which also counts as full.
            float fill = (float)m_SetsEarned / m_SetsNeededToWin;
            m_Meter.UpdateFill(fill);
            
            if (fill >= 1f)
            {
                SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PopStarStop", WrapMode.Once, true);
                StopTimers();
                m_KeyboardSprite.parent = transform;
            }
        }
    }

    private void SetUpTimers()
    {
        // E.g. a beat of 0.5 seconds and the default 4 beats give a 2-second fade per set.
        m_FadeTimer.StartTime = SongManager.LengthOfBeat * ConfigurationManager.Instance.GetIntValue("PopStar_KeyFadeBeatTime", FADE_BEAT_COUNT);
        m_FadeTimer.m_OnUpdate = OnFadeTimerUpdate;
        m_FadeTimer.m_OnDone = OnFadeTimerFinished;

        m_MusicController.m_OnSpawnBeat = OnInactiveTimerFinished;

    }

    /// <summary>
    /// Clears the fade callbacks and stops the beat timer so no new set is spawned after the round
    /// is won.
    /// </summary>
    private void StopTimers()
    {
        m_FadeTimer.Stop();
        m_FadeTimer.m_OnDone   = null;
        m_FadeTimer.m_OnUpdate = null;
        m_MusicController.StopBeatTimer();
    }
    
    private void PlayLoopingAnimation(string animationName)
    {
        if(animationName.Equals("PopStarStartToPlay"))
        {
            SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation("PopStarLoop", WrapMode.Loop);
        }
    }

    private void PlayRandomWrongKeySFX()
    {
        int rand = Random.Range(0, m_KeyboardWrongKeySFX.Length);
        AudioManager.Instance.PlaySFX(m_KeyboardWrongKeySFX[rand]);
    }

    private void PlayAllKeysClickedVOs()
    {
        m_PopStarView.PlayMotivationVOs();
    }
}
