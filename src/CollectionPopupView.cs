/*
 * Builds a collection popup with one row per minigame except CHEF, stacked downward. It fades all
 * child renderers plus a background overlay with iTween value tweens. Opening parameters choose
 * the mode. "Reward" and "Achievement" make the reward fly into its slot in the current minigame's
 * row and shrink. "Button" makes the popup later shrink into that button. Without either, it is a
 * plain view with an idle prompt timer. Both payoff modes hide the close buttons and let a payoff
 * timer trigger the CLOSE action. Voice lines depend on first-time save flags and the reward's
 * body part and type.
 */
using TelraTia.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionPopupView : View 
{
    protected const int NUMBER_HAIRSTYLE_SPECIAL_VOS = 2;
    public const string ROW_PREFAB_PATH = "Prefabs/CollectionSystem/Popup/Row";
    public const float PAYOFF_SCALE = 0.25f;
    protected const float START_HEIGHT = 250f;
    protected const float ROW_HEIGHT = 100f;
    protected const float PAYOFF_ANIM_TIME = 2f;
    protected const float PAYOFF_ANIM_DELAY = 1f;
    protected const float FADE_TIME = 1.5f;
    protected const float SHRINK_TIME = 0.5f;
    protected const float REWARD_PAYOFF_WAIT_TIME = 1f;
    protected const float MAIN_MENU_PAYOFF_WAIT_TIME = 0.5f;
    protected const float PROMPT_START_TIME = 20f;
    protected const float PROMPT_IDLE_VO_FREQUENCY = 3f;
    [SerializeField]
    protected GameObject[] m_CloseButtons;

    [SerializeField]
    protected AudioClip m_GiftToCollectionSFX;
    [SerializeField]
    protected AudioClip m_PayoffJingleEnd;

    [SerializeField]
    protected Renderer m_Overlay;
    float m_OverlayStartAlpha;

    Timer m_PayoffTimer = new Timer(0); // Should not pause during animation
    CollectionPopupRow[] m_Rows;
    protected GameObject m_Reward;
    protected CustomAchievement m_Achievement;
    Transform m_NewRewardItem;
    bool m_NoAchievementsCompleted = true;
    Renderer[] m_Renderers;
    bool m_IsFadingIn;
    float m_PayoffStartTime;
    bool m_IsSuperPowerPayoff;

    Timer m_PromptTimer = new Timer(0);
    /// <summary>
    /// Counts prompt timer expiries, and every third one plays the hint line.
    /// </summary>
    float m_PromtCount = 0;
    bool m_IsRewardPayoff;

    bool m_IsMainMenuPayoff;
    UIButton m_MainMenuButton;

	void Update()
	{
        m_PayoffTimer.Update();
        if (m_PromptTimer != null)
        {
            m_PromptTimer.Update();
        }
	}

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        CollectionPopupRow rowPrefab = Resources.Load<CollectionPopupRow>(ROW_PREFAB_PATH);
        GameEnums.eMinigames[] minigames = (GameEnums.eMinigames[])System.Enum.GetValues(typeof(GameEnums.eMinigames));
        // Rows sit at their minigame's enum index in an array one shorter than the enum. That fits
        // only while CHEF is the last enum value.
        m_Rows = new CollectionPopupRow[minigames.Length-1];
        // The overlay's authored alpha is kept so fades scale it between 0 and this value, not up
        // to full opacity.
        m_OverlayStartAlpha = m_Overlay.material.color.a;

        float yPos = START_HEIGHT;

        for (int i = 0 ; i < minigames.Length ; i++)
        {
            if (minigames[i] != GameEnums.eMinigames.CHEF)
            {
                m_Rows[i] = Object.Instantiate(rowPrefab);
                m_Rows[i].Initialize(minigames[i]);
                m_Rows[i].transform.parent = transform;
                // Example: the first row sits at y 250, the next at 150, then 50, each one
                // ROW_HEIGHT lower.
                m_Rows[i].transform.localPosition = new Vector3(0, yPos, -5);

                // If any row has a completed achievement, the empty-collection line is skipped and
                // idle prompts may play motivation lines.
                if (!m_Rows[i].NoAchievementsInRowCompleted)
                {
                    m_NoAchievementsCompleted = false;
                }
                
                yPos -= ROW_HEIGHT;
            }
        }

        // Gathered after the rows exist so row renderers fade too. Including inactive ones also
        // covers the reward slot hidden later.
        m_Renderers = GetComponentsInChildren<Renderer>(true);

        if (parameters.ContainsKey("Reward"))
        {
            m_IsRewardPayoff = true;
            DisableCloseButtons();
            m_Reward = (GameObject)parameters["Reward"];
            m_Achievement = (CustomAchievement)parameters["Achievement"];


            // RewardPayoff relies on m_Achievement, set just above. A null reward skips that step,
            // but the payoff timer is still configured.
            if (m_Reward != null)
            {
                RewardPayoff();
            }
            m_PayoffTimer.StartTime = REWARD_PAYOFF_WAIT_TIME;
            m_PayoffTimer.m_OnDone = PayoffTimerDone;
        }

        // Everything starts fully transparent, so the opening fade begins from zero.
        OnFadeUpdate(0);
        

        m_PromptTimer.StartTime = PROMPT_START_TIME;
        m_PromptTimer.m_OnDone = PlayPromptVO;

        // A "Button" parameter turns this into a main-menu payoff. If a "Reward" came too, its
        // shorter wait and callback replace the reward ones.
        if (parameters.ContainsKey("Button"))
        {
            DisableCloseButtons();
            m_MainMenuButton = (UIButton)parameters["Button"];
            MainMenuPayoff();
            m_PayoffTimer.StartTime = MAIN_MENU_PAYOFF_WAIT_TIME;
            m_PayoffTimer.m_OnDone = PayoffTimerDone;
        }
    }

    protected override void StartOpeningSequence()
    {
        // For a main-menu payoff, MainMenuPayoff already ran the fade-in completion at full
        // opacity. Only the flash fades out, and its callback starts the payoff timer.
        if (!m_IsMainMenuPayoff)
        {
            StartFade(true, FADE_TIME);
        }
        else // Black screen is already fading in, so we don't have to handle it here
        {
            SingletonComponent<FlashManager>.Instance.FadeOut(FADE_TIME, OnMainMenuFadeComplete);
        }
    }

    /// <summary>
    /// Each branch hands base.StartClosingSequence to a completion callback: the white flash, the
    /// shrink, or the fade.
    /// </summary>
    protected override void StartClosingSequence()
    {
        if (m_IsRewardPayoff) // Need to have a flash, since the reward has scaled down but the background fade hasn't finished, and there's a replay button to allow black background
        {
            SingletonComponent<FlashManager>.Instance.FadeIn(FADE_TIME , OnWhiteFadeComplete);
        }
        else if (m_IsMainMenuPayoff)
        {
            StartShrink();
        }
        else
        {
            StartFade(false, FADE_TIME);
        }
    }

    protected virtual void StartFade(bool isFadingIn, float length)
    {       
        // The tween feeds OnFadeUpdate on this object from 0 to 1 or from 1 to 0 with ease-out,
        // then calls OnFadeComplete. m_IsFadingIn tells that callback which base sequence to
        // continue.
        if (m_Renderers != null && m_Renderers.Length > 0)
        {
            m_IsFadingIn = isFadingIn;

            float from = isFadingIn ? 0 : 1;
            float to = isFadingIn ? 1 : 0;

            Hashtable ht = iTween.Hash("from", from, "to", to, "time", length, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnFadeUpdate", "onupdatetarget", gameObject, "oncomplete", "OnFadeComplete", "oncompletetarget", gameObject);
            iTween.ValueTo(gameObject, ht);
        }
    }

    protected void StartShrink()
    {
        if (m_MainMenuButton != null)
        {
            // Moves to the button's position and scales to zero over the same half second. Only
            // the move reports completion, which continues the base closing sequence.
            Hashtable ht = iTween.Hash("position", m_MainMenuButton.transform, "time", SHRINK_TIME, "easeType", iTween.EaseType.linear, "oncomplete", "OnShrinkComplete", "oncompletetarget", gameObject);
            iTween.MoveTo(gameObject, ht);

            ht = iTween.Hash("scale", Vector3.zero, "time", SHRINK_TIME, "easeType", iTween.EaseType.linear);
            iTween.ScaleTo(gameObject, ht);
        }
    }

    protected void OnShrinkComplete()
    {
        base.StartClosingSequence();
    }

    protected virtual void OnFadeUpdate(float opacity)
    {
        opacity = Mathf.Clamp01(opacity);

        for (int i = 0 ; i < m_Renderers.Length ; i++)
        {
            if (m_Renderers[i] != null && m_Renderers[i].sharedMaterial != null)
            {
                // The shared material is changed, so every object using the same material changes
                // its alpha too, not just this popup.
                Color newColor = m_Renderers[i].sharedMaterial.color;
                newColor.a = opacity;
                m_Renderers[i].sharedMaterial.color = newColor;
            }
        }

        if (m_Overlay != null)
        {
            Color newColor = m_Overlay.material.color;
            // Example: with an authored overlay alpha of 0.6 and opacity 0.5, the overlay gets
            // alpha 0.3.
            newColor.a = Mathf.Lerp(0, m_OverlayStartAlpha, opacity);
            m_Overlay.material.color = newColor;
        }
    }

    protected virtual void OnFadeComplete()
    {
        float opacity; // Just in case, we want to make sure that our elements are fully transparent or opaque
        if (m_IsFadingIn)
        {
            opacity = 1;
            base.StartOpeningSequence();
        }
        else
        {
            opacity = 0;
            base.StartClosingSequence();
        }

        OnFadeUpdate(opacity);    
    }

    protected virtual void OnWhiteFadeComplete()
    {
        base.StartClosingSequence();
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();
        
        // A flight runs only in a reward payoff with both a reward and an achievement. Otherwise
        // the idle prompt timer starts, 20 seconds to the first prompt.
        if (m_Reward != null && m_Achievement != null)
        {
            MoveReward();
        }
        else
        {
            m_PromptTimer.Start();
        }
        PlayVOs();
    }

    protected override void OnDestroy()
    {
        DestroyReward();

        base.OnDestroy();
    }

    void MainMenuPayoff()
    {
        m_IsMainMenuPayoff = true;
        // Acts as if a fade-in had finished, so the popup shows at full opacity and the base
        // opening sequence starts at once. The overlay is then hidden.
        m_IsFadingIn = true;
        OnFadeComplete();

        m_Overlay.gameObject.SetActive(false);
    }

    void OnMainMenuFadeComplete()
    {
        m_PayoffTimer.Start();
    }

    void RewardPayoff()
    {
        foreach (CollectionPopupRow row in m_Rows)
        {
            if (row != null && row.Minigame == SingletonComponent<DressUpFlowManager>.Instance.MiniGameType)
            {
                // Only the row for the current minigame is handled. A super power payoff needs
                // both an earned super power for that minigame and an uber achievement.
                m_IsSuperPowerPayoff = AchievementManager.Instance.HasSuperPower(row.Minigame) && m_Achievement.IsUber; // Check if it's the super power payoff 
                if (m_IsSuperPowerPayoff) // Prep for if super power payoff
                {
                    row.PrepareForPayoff();
                    SaveManager.Instance.MinigameNewPowerUnlocked[row.Minigame] = true; // Track this in save file temporarily, so that FBM knows to play animation then turn off this flag (for main menu animation reward)

                    Telemetry.Minigame_Set_Complete(row.Minigame.ToString().EnumToAssetName());
                    if (GenericFunctions.IsPaidUser())
                    {
                        Telemetry.Minigame_Set_Complete_Paid(row.Minigame.ToString().EnumToAssetName());
                    }
                    else
                    {
                        Telemetry.Minigame_Set_Complete_Trial(row.Minigame.ToString().EnumToAssetName());
                    }
                }
                
                List<CollectionPopupItem> items = new List<CollectionPopupItem>();
                items.AddRange(row.GenericItems);
                items.AddRange(row.UberItems);

                foreach (CollectionPopupItem item in items)
                {
                    // The slot whose achievement matches by name becomes the flight target and
                    // stays hidden until the reward lands there.
                    if (item.Achievement.Name == m_Achievement.Name)
                    {
                        m_NewRewardItem = item.transform;
                        m_NewRewardItem.gameObject.SetActive(false);
                    }
                }
            }
        }

    }

    void MoveReward()
    {
        AudioManager.Instance.PlaySFX(m_GiftToCollectionSFX);

        Hashtable ht = new Hashtable();

        // After PAYOFF_ANIM_DELAY seconds the reward moves to the slot over PAYOFF_ANIM_TIME.
        // ScaleReward starts with the move, so both run together, and the shrink's completion
        // passes the slot on to OnRewardIntoCollection.
        ht.Add("position", m_NewRewardItem.position);
        ht.Add("time", PAYOFF_ANIM_TIME);
        ht.Add("delay", PAYOFF_ANIM_DELAY);
        ht.Add("onstarttarget", gameObject);
        ht.Add("onstart", "ScaleReward");
        ht.Add("onstartparams", m_NewRewardItem);
        iTween.MoveTo(m_Reward, ht);
    }

    void ScaleReward(Transform anchor)
    {
        Hashtable ht = new Hashtable();

        // Only x and y shrink, to a quarter, and z keeps its scale.
        ht.Add("x", PAYOFF_SCALE);
        ht.Add("y", PAYOFF_SCALE);
        ht.Add("time", PAYOFF_ANIM_TIME);
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "OnRewardIntoCollection");
        ht.Add("oncompleteparams", anchor);
        
        iTween.ScaleTo(m_Reward, ht);
    }

    void OnRewardIntoCollection(Transform anchor = null)
    {
        // The hidden slot is shown again as the flying reward is destroyed. Then the end jingle
        // plays as music, and super power payoffs also play the row's payoff effect.
        DestroyReward(anchor);

        AudioManager.Instance.PlayMusic(m_PayoffJingleEnd, true);
        if (m_IsSuperPowerPayoff)
        {
            foreach (CollectionPopupRow row in m_Rows)
            {
                if (row != null && row.Minigame == SingletonComponent<DressUpFlowManager>.Instance.MiniGameType)
                {
                    row.PlayPayoffEffect();
                }
            }
        }
    }

    void DestroyReward(Transform anchor = null)
    {
        // OnDestroy calls this without an anchor, so then only the reward object is removed.
        if (anchor != null)
        {
            anchor.gameObject.SetActive(true);
        }

        if (m_Reward != null)
        {
            GameObject.Destroy(m_Reward);
            m_Reward = null;
        }
    }

    void PayoffTimerDone()
    {
        FlowManager.Instance.TriggerAction("CLOSE");
    }

    void DisableCloseButtons()
    {
        for (int i = 0; i < m_CloseButtons.Length ; i++)
        {
            if (m_CloseButtons[i] != null)
            {
                m_CloseButtons[i].SetActive(false);
            }
        }
    }

    void PlayVOs()
    {
        if (m_IsRewardPayoff) // If it's a reward payoff
        {
            if (SaveManager.Instance.IsFirstCollectionPayoff)
            {
                // The flag is cleared before playing, so the first-time payoff line plays once per
                // save and that time replaces the reward line.
                SaveManager.Instance.IsFirstCollectionPayoff = false;
                PlayCollectionPayoffFTUX();
            }
            else if (m_Reward != null)
            {
                PlayRewardVO();
            }
            // Passes m_PayoffStartTime. CompareVOLength raises it to the line's length only when
            // that line is longer than REWARD_PAYOFF_WAIT_TIME, and otherwise it is still 0.
            m_PayoffTimer.Start(m_PayoffStartTime); // Start the timer again, if still doing reward payoff, so that once complete the scene can advance
        }
        else
        {
            if (SaveManager.Instance.IsFirstCollection)
            {
                SaveManager.Instance.IsFirstCollection = false;
                VOController.Instance.PlayVO(VOData.COLLECTION_INTRO_FTUX);
            }
            else if (m_NoAchievementsCompleted) // This will only happen when it's not a reward payoff, but the button pressed to get you here (like from the shop)
            {
                VOController.Instance.PlayVO(VOData.COLLECTION_EMPTY_INTRO);
            }
        }
    }

    void PlayCollectionPayoffFTUX()
    {
        VOController.Instance.PlayVO(VOData.COLLECTION_PAYOFF_INTRO_FTUX);
        CompareVOLength(VOData.COLLECTION_PAYOFF_INTRO_FTUX);
    }

    void PlayPromptVO()
    {
        m_PromtCount++;
        
        // Example: counts 1 and 2 play a random motivation line, but only once some achievement is
        // complete. Count 3 plays the hint, since 3 % 3 is 0. Every path restarts the prompt
        // timer, through the VO callback when a line plays.
        if (m_PromtCount % PROMPT_IDLE_VO_FREQUENCY <= 0)
        {
            VOController.Instance.PlayVO(VOData.COLLECTION_HINT, m_PromptTimer.Restart);
        }
        else if (!m_NoAchievementsCompleted)
        {
            VOController.Instance.PlayRandomVOWithCallback(VOData.COLLECTION_MOTIVATION.ToArray(), m_PromptTimer.Restart);
        }
        else
        {
            m_PromptTimer.Restart();
        }
    }

    void PlayRewardVO()
    {
        string bodyPart = string.Empty;
        string type = string.Empty;

        bodyPart = m_Achievement.RewardBodyPart.ToString();
        type = m_Achievement.RewardType.ToString();
        string voString = string.Empty;

        // Example: a special hairstyle reward picks 1 or 2, because the int Random.Range excludes
        // its upper bound, giving REWARD_PAYOFF_HAIRSTYLE_SPECIAL_1 or _2. Other rewards give
        // REWARD_PAYOFF_{bodyPart}_{type}.
        if (bodyPart == GameEnums.eVOBodyPartNames.HAIRSTYLE.ToString() && type == GameEnums.eVORewardTypes.SPECIAL.ToString()) // If the reward is a hairstyle, and it's special, chose a random VO for this
        {
            int specialHairNumber = Random.Range(0, NUMBER_HAIRSTYLE_SPECIAL_VOS) + 1;
            voString = string.Format("REWARD_PAYOFF_{0}_{1}", bodyPart, type + "_" + specialHairNumber);
        }
        else
        {
            voString = string.Format("REWARD_PAYOFF_{0}_{1}", bodyPart, type);
        }
        VOController.sVOInfo voInformation = new VOController.sVOInfo(voString, true);

        VOController.Instance.PlayVO(voInformation);
        CompareVOLength(voInformation);
    }

    void CompareVOLength(VOController.sVOInfo voToCompare)
    {
        float voLength = AudioManager.Instance.GetVOLength(voToCompare.m_VOPath);
        // Only lengths beyond the one-second reward wait replace m_PayoffStartTime.
        if (voLength > REWARD_PAYOFF_WAIT_TIME)
        {
            m_PayoffStartTime = voLength; 
        }
    }
}
