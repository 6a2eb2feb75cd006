/*
 * Runs the end-of-minigame reward payoff. On load it picks a gift payoff for the next incomplete
 * achievement, or a trophy payoff when none is left, and spawns the matching animated prefab where
 * the tagged gift stood. If no prefab or Animation is found, the minigame completes at once.
 * Otherwise the prize tweens to its anchor, and the intro voice-over's callback enables tapping.
 * Three taps, player-made or triggered by the inactivity timer, play the opening clips; the last
 * fades the prize and hands the reward and achievement to the collection flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TelraTia.Extensions;

public class PayoffView : MinigameView 
{
    public const string GIFT_PAYOFF_ANIM_PREFAB_PATH    = "Prefabs/CollectionSystem/GiftPayoffAnimations/";
    public const string REWARD_ICON_PAYOFF_PREFAB_PATH  = "Prefabs/Rewards/Payoff/"; 
    public const string GIFT_IDLE_ANIMATION_NAME        = "IDLE";
    public const string GLOW_ANIM_START_NAME            = "GlowStart";
    public const string GLOW_ANIM_LOOP_NAME             = "GlowCycle";
    public const string GIFT_PREFAB_ANIMATION_NAME      = "GIFTOPENING";
    public const string TROPHY_PREFAB_ANIMATION_NAME    = "Trophy";

    /// <summary>
    /// Composed with the payoff type and tap number, e.g. GIFTOPENING and 2 give "GIFTOPENINGTap2",
    /// used both to queue the clip and to read its length.
    /// </summary>
    public const string OPENING_ANIM = "{0}Tap{1}";
    public const int MAX_TAP_COUNT = 3;
    public const float ANIMATION_TIME = 1.00f; //for scale and position
    public const string PRIZE_TAG = "Gift";
    public const float PRIZE_INITIAL_SCALE = 0.33f;
    public const string REWARD_PARENT_NAME = "NullObjects_child";
    public const float REWARD_REVEAL_DELAY = 1.15f;
    public const float REWARD_SCALE = 1.50f;
    public const float REWARD_COLLECTION_DEPTH = -300;
    public const float LAST_TAP_ANIMATION_LENGTH = 1.50f; // sometime animation glitches out if you don't wait the correct amount of time.
    /// <summary>
    /// Seconds of idle time with tapping enabled before a tap is played automatically.
    /// </summary>
    public const float TAP_INACTIVITY_TIMER = 1.0f;

    [Header("Anchors")]
    [SerializeField] protected Transform m_GiftPayoffAnchor;
    [SerializeField] protected Transform m_TrophyPayoffAnchor;

    [SerializeField]
    [Header("Audio")]
    protected AudioClip m_MoveToCenterSFX = null;

    [SerializeField] protected AudioClip m_PopSFX1 = null;
    [SerializeField] protected AudioClip m_PopSFX2 = null;
    [SerializeField] protected AudioClip m_PopSFX3 = null;

    [Header("Others")]
    [SerializeField] protected UIButton         m_TappableArea;
    [SerializeField] protected Animation        m_GlowAnimation;
    [SerializeField] protected ParticleSystem   m_TrailSystem;
    [SerializeField] protected ParticleSystem   m_ExplosionSystem;


    protected Transform         m_PrizeContainer;
    protected GameObject        m_Prize;
    protected GameObject        m_GiftReward;
    /// <summary>
    /// Restarted for the length of each opening clip; its done callback re-enables tapping, and on
    /// the final tap it is swapped to open the prize.
    /// </summary>
    private Timer               m_TappingPayoffTimer = new Timer(0);
    private string              m_PayoffType;
    private int                 m_TapCount = 1;
    private float               m_PayoffStartTime;
    private CustomAchievement   m_CurAchievement;
    
    private Animation   m_Animation;
    Transform           m_PayoffAnchor;
    bool                m_SkipPayoff;
    private Timer       m_InactivityTapTimer;
    private const string TELEMETRY_TROPHY_SUFFIX = "_Trophy";

    /// <summary>
    /// Chooses gift or trophy, marks the achievement completed before any animation plays, builds
    /// the prize, wires both timers and sends the received telemetry. A GameObject tagged PRIZE_TAG
    /// with a Gift component must exist in the scene.
    /// </summary>
    public override void OnViewLoaded( Dictionary<string,object> parameters )
    {
        base.OnViewLoaded(parameters);
        m_CurAchievement = AchievementManager.Instance.FindNextIncompleteAchievement(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType,
                                                                                      SingletonComponent<DressUpFlowManager>.Instance.CharacterType);

        Gift gift = GameObject.FindGameObjectWithTag(PRIZE_TAG).GetComponent<Gift>();
        gift.gameObject.SetActive( false );

        GameObject giftPrefab = null;

        // No incomplete achievement left means the player gets a trophy instead of a gift.
        if(m_CurAchievement == null)
        {
            m_PayoffType = PayoffView.TROPHY_PREFAB_ANIMATION_NAME;
            m_PayoffAnchor = m_TrophyPayoffAnchor;
        }
        else
        {
            m_PayoffType = PayoffView.GIFT_PREFAB_ANIMATION_NAME;
            m_PayoffAnchor = m_GiftPayoffAnchor;
            m_CurAchievement.IsCompleted = true;

            if(m_CurAchievement.IsUber)
                CheckAllUberItemsUnlocked();
            else
                CheckAllGenericItemsUnlocked();
        }

        // Both payoff types load a prefab named after the scene's Gift; a missing prefab leaves
        // m_Prize null and the payoff is skipped.
        giftPrefab = Resources.Load<GameObject>( PayoffView.GIFT_PAYOFF_ANIM_PREFAB_PATH + gift.Name );

        if ( giftPrefab != null )
        {
            m_Prize = GameObject.Instantiate( giftPrefab );
            // The container is created only once and takes the gift's position, so the prize
            // appears where the gift was and is tweened from there.
            if ( m_PrizeContainer == null )
            {
                m_PrizeContainer = new GameObject( "Prize Container" ).transform;
                m_PrizeContainer.parent = this.transform;
                m_PrizeContainer.position = gift.transform.position;
            }
            m_Prize.transform.parent = m_PrizeContainer;
            m_Prize.transform.localPosition = Vector3.zero;
            m_Prize.transform.localScale = new Vector3( PayoffView.PRIZE_INITIAL_SCALE, PayoffView.PRIZE_INITIAL_SCALE, 1f);
        }

        if ( m_Prize != null )
        {        
            this.m_TrailSystem.transform.parent = m_PrizeContainer.transform;
            this.m_TrailSystem.transform.localPosition = Vector3.zero;

            m_TrailSystem.Play();

            m_Animation = m_Prize.GetComponentInChildren<Animation>();
            // Without an Animation there are no opening clips to play, so the tap sequence is
            // skipped.
            if(m_Animation == null){
                m_SkipPayoff = true;
            }
            else{
                m_Animation.Play( GIFT_IDLE_ANIMATION_NAME );
            }
        }
        else
        {
            m_SkipPayoff = true;
        }

        if( m_GlowAnimation != null)
            m_GlowAnimation.gameObject.SetActive(false);

        TurnOffTappableArea();
        m_TappingPayoffTimer.m_OnDone = TurnOnTappableArea;

        m_InactivityTapTimer = new Timer(TAP_INACTIVITY_TIMER);
        m_InactivityTapTimer.IsHandlingPauseManager = true;
        // If the player waits one second with tapping enabled, the next tap is played for them.
        m_InactivityTapTimer.m_OnDone += PlayTapAnimation;

        // Trophy payoffs report the minigame asset name plus "_Trophy"; gift payoffs report the
        // achievement's name.
        string id = TelraTia.Extensions.EnumExtensions.EnumToAssetName(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString()) + TELEMETRY_TROPHY_SUFFIX;
        if(m_CurAchievement != null)
            id = m_CurAchievement.Name;
        Telemetry.Gift_Received(id);
        if(GenericFunctions.IsPaidUser())
            Telemetry.Gift_Received_Paid(id);
        else
            Telemetry.Gift_Received_Trial(id);
    }
    
    protected override void OnViewStarted()
    {
        base.OnViewStarted();

        if(m_SkipPayoff){
            OnMinigameComplete();
        }
        else
        {
            MoveGift();
            CustomMinigameView.m_CurrentProgressBar.Hide();
        }
    }
    
    protected override void Update()
    {
        if ( m_TappingPayoffTimer != null )
            m_TappingPayoffTimer.Update();

        if ( m_InactivityTapTimer != null )
            m_InactivityTapTimer.Update();

        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (!SingletonComponent<DressUpFlowManager>.IsInstanceNull && SingletonComponent<DressUpFlowManager>.Instance.IsPuppetLoaded)
        {
            SingletonComponent<DressUpFlowManager>.Instance.PuppetSuperPowerEffect.StopEffect();
        }

        m_InactivityTapTimer.m_OnDone -= PlayTapAnimation;

    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        this.PlayPayoffIntroVOs();
    }

    /// <summary>
    /// Only a button-up from the tappable area counts as a tap; other notifications go to the base
    /// class only.
    /// </summary>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);
        if ( subject is UIButton && (UIState)args == UIState.eButtonUp && (subject as UIButton) == m_TappableArea)
        {
            PlayTapAnimation();
        }
    }
    
    protected void OnMoveFinished()
    {
        m_TrailSystem.Stop();
    }

    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        // This is so that if the user is back-ing out of the Collection page, they don't have to go through the same flow twice.
        if(FlowManager.Instance.FromViewKey == "COLLECTION")
        {
            OnMinigameComplete();
        }
    }
    
    /// <summary>
    /// The gift's reward is loaded before the move so it rides inside the prize during the opening;
    /// trophy payoffs have no reward object.
    /// </summary>
    private void MoveGift()
    {
        AudioManager.Instance.PlaySFX( m_MoveToCenterSFX );
        if(m_PayoffType == GIFT_PREFAB_ANIMATION_NAME)
        {
            LoadReward();
        }
        
        // Moves the container to the anchor over one second, with the scale tween starting
        // alongside. iTween calls ScaleGift and OnMoveFinished by name on this GameObject, so
        // renaming them breaks the callbacks.
        Hashtable hash = new Hashtable();
        hash.Add("position" , m_PayoffAnchor);
        hash.Add("time"     , ANIMATION_TIME);
        hash.Add("easetype" , iTween.EaseType.easeOutQuad);
        hash.Add("onstarttarget", gameObject);
        hash.Add("onstart", "ScaleGift");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("oncomplete", "OnMoveFinished");
        iTween.MoveTo(m_PrizeContainer.gameObject, hash);
    }

    /// <summary>
    /// Scales the prize itself, inside the container, to the anchor's local scale over the same
    /// second as the move.
    /// </summary>
    private void ScaleGift()
    {
        Hashtable hash = new Hashtable();
        hash.Add("scale" ,      m_PayoffAnchor.localScale );
        hash.Add("time"  , ANIMATION_TIME );
        hash.Add("easetype", iTween.EaseType.easeOutQuad );
        iTween.ScaleTo( m_Prize.gameObject , hash );
    }

    /// <summary>
    /// Disables tapping, sounds a pop, restarts the explosion at the prize and queues the clip for
    /// the current tap. The timer re-enables tapping after the clip, except on tap 3, where it
    /// fires OnGiftBoxOpened instead.
    /// </summary>
    private void PlayTapAnimation()
    {
        TurnOffTappableArea();

        if (m_TapCount <= 1)
        {
            AudioManager.Instance.PlaySFX(m_PopSFX1);
        }
        else if (m_TapCount == 2)
        {
            AudioManager.Instance.PlaySFX(m_PopSFX2);
        }

        m_ExplosionSystem.transform.position = m_PrizeContainer.position;

        // Stopping first lets a new tap restart the burst even while the previous one is still
        // playing.
        if (!m_ExplosionSystem.isStopped)
        {
            m_ExplosionSystem.Stop(true);
        }

        m_ExplosionSystem.Play(true);
        m_Animation.PlayQueued(string.Format(OPENING_ANIM, m_PayoffType, m_TapCount.ToString()));
        m_TappingPayoffTimer.Start(m_Animation.GetClip(string.Format(OPENING_ANIM, m_PayoffType, m_TapCount.ToString())).length);

        if(m_TapCount >= MAX_TAP_COUNT)
        {
            AudioManager.Instance.PlaySFX( m_PopSFX3 );

            //last tap is large so give the animation a little extra time
            m_TappingPayoffTimer.Start(LAST_TAP_ANIMATION_LENGTH);
            if(m_GlowAnimation != null)
            {
                m_GlowAnimation.transform.localPosition = m_TrophyPayoffAnchor.localPosition;
                m_GlowAnimation.gameObject.SetActive(true);
                m_GlowAnimation.PlayQueued(GLOW_ANIM_START_NAME);
                m_GlowAnimation.PlayQueued(GLOW_ANIM_LOOP_NAME);
            }

            // Replaces TurnOnTappableArea, so no further tap is possible after the last clip.
            m_TappingPayoffTimer.m_OnDone  = OnGiftBoxOpened;
        }
        else
        {
            m_TapCount ++;
        }
    }
    
    /// <summary>
    /// Stopping the inactivity timer keeps automatic taps from firing while a clip plays. The null
    /// check covers the call in OnViewLoaded that runs before the timer is created.
    /// </summary>
    private void TurnOffTappableArea()
    {
        m_TappableArea.SetActive(false);
        if(m_InactivityTapTimer != null)
            m_InactivityTapTimer.Stop();
    }
    
    /// <summary>
    /// Restarting the inactivity timer whenever tapping opens means an idle player still advances
    /// one tap per second of waiting.
    /// </summary>
    private void TurnOnTappableArea()
    {
        m_TappableArea.SetActive(true);
        if(m_InactivityTapTimer != null)
            m_InactivityTapTimer.Start();
    }

    /// <summary>
    /// Only runs for gift payoffs, where m_CurAchievement is set; the path joins the minigame asset
    /// name and the first reward's name.
    /// </summary>
    private void LoadReward()
    {
        Transform prefab = Resources.Load<Transform>( PayoffView.REWARD_ICON_PAYOFF_PREFAB_PATH 
                                                        + TelraTia.Extensions.EnumExtensions.EnumToAssetName(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString()) + "/" 
                                                        + m_CurAchievement.Rewards[0].m_RewardName);

        m_GiftReward = GameObject.Instantiate( prefab ).gameObject;
        // Hangs the reward under the named child of the animated prefab so it moves with the
        // opening animation; if that child is not found, the reward stays unparented.
        Transform null_child = GenericFunctions.FindChildRecursively( m_Animation.transform, PayoffView.REWARD_PARENT_NAME );
        if(null_child != null)
        {
            m_GiftReward.transform.parent = null_child;
            m_GiftReward.transform.localScale = new Vector3( PayoffView.REWARD_SCALE, PayoffView.REWARD_SCALE, 1);
            m_GiftReward.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Runs when the fade ends. Setting m_SkipPayoff and hiding the prize leave nothing to replay;
    /// trophy payoffs pass a null reward and a null achievement.
    /// </summary>
    private void ShowCollectionPopup()
    {
        m_SkipPayoff = true;
        m_Prize.gameObject.SetActive(false);

        Dictionary<string,object> hash = new Dictionary<string, object>();
        if(m_PayoffType == GIFT_PREFAB_ANIMATION_NAME)
        {
            m_GiftReward.transform.position = new Vector3(m_GiftReward.transform.position.x, m_GiftReward.transform.position.y, REWARD_COLLECTION_DEPTH);
        }
        hash.Add( "Reward" , m_GiftReward );
        hash.Add( "Achievement" , m_CurAchievement );


        FlowManager.Instance.TriggerAction( "GO_TO_COLLECTION" , hash , null );
    }

    /// <summary>
    /// The flag ends true only if no minigame has a generic left; one remaining anywhere makes it
    /// false.
    /// </summary>
    private void CheckAllGenericItemsUnlocked()
    {
        bool allGenericsUnlocked = true;
        foreach (GameEnums.eMinigames minigame in System.Enum.GetValues(typeof(GameEnums.eMinigames)))
        {
            if (AchievementManager.Instance.IsGenericLeftForMinigame(minigame))
            {
                allGenericsUnlocked = false;
            }
        }

        SaveManager.Instance.AllGenericUnlockedFTUX = allGenericsUnlocked;
    }

    private void CheckAllUberItemsUnlocked()
    {
        bool allUbersUnlocked = true;
        foreach (GameEnums.eCharacters character in System.Enum.GetValues(typeof(GameEnums.eCharacters)))
        {
            if (AchievementManager.Instance.IsUberLeftForCharacter(character))
            {
                allUbersUnlocked = false;
            }
        }
        SaveManager.Instance.AllUbersUnlockedFTUX = allUbersUnlocked;
    }
    
    private void OnGiftBoxOpened()
    {
        FadeGiftBoxOrTrophy();

        string id = TelraTia.Extensions.EnumExtensions.EnumToAssetName(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString()) + TELEMETRY_TROPHY_SUFFIX;
        if(m_CurAchievement != null)
            id = m_CurAchievement.Name;
        Telemetry.Gift_Opened(id);
        if(GenericFunctions.IsPaidUser())
            Telemetry.Gift_Opened_Paid(id);
        else
            Telemetry.Gift_Opened_Trial(id);

    }
    /// <summary>
    /// The reward is moved to this view first so the fade on the prize does not take it along, and
    /// running tweens on the prize are stopped so they cannot fight the fade.
    /// </summary>
    private void FadeGiftBoxOrTrophy()
    {
        if(m_GiftReward != null)
        {
            m_GiftReward.transform.parent = this.transform;
        }
        iTween.Stop(m_Prize.gameObject);

        Hashtable hash = new Hashtable();
        hash.Add("alpha", 0f);
        hash.Add("time", 0.5f);
        hash.Add("easetype", iTween.EaseType.easeOutCubic);
        hash.Add("oncompletetarget", this.gameObject);
        // After a half-second fade to transparent, iTween calls ShowCollectionPopup by name.
        hash.Add("oncomplete", "ShowCollectionPopup");
        iTween.FadeTo(m_Prize.gameObject, hash);
    }
    
    /// <summary>
    /// Picks the intro line by reward kind, e.g. an uber achievement gives
    /// "REWARD_PAYOFF_INTRO_SPECIAL"; the voice-over's completion callback is what first enables
    /// tapping.
    /// </summary>
    private void PlayPayoffIntroVOs()
    {
        string reward = string.Empty;

        if (m_CurAchievement == null)
        {
            reward = GameEnums.eVORewardTypes.MEDAL.ToString();
        }
        else if(m_CurAchievement.IsUber)
        {
            reward = GameEnums.eVORewardTypes.SPECIAL.ToString();
        }
        else
        {
            reward = GameEnums.eVORewardTypes.GENERIC.ToString();
        }

        string voID = string.Format("REWARD_PAYOFF_INTRO_{0}", reward);

        VOController.sVOInfo payoffIntroInfo = new VOController.sVOInfo(voID, false, true);
        VOController.Instance.PlayVO(payoffIntroInfo, this.TurnOnTappableArea, true);
    }

}
