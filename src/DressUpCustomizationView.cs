/*
 * Runs a dress-up customization screen. On load it instantiates a rack prefab picked from the flow
 * manager's selected body part and mini-game type, and points its items at a drop zone chosen for
 * tablet or phone. Color-wheel color and pattern changes go to both the rack items and the puppet.
 * Opening and closing count the panels they animate and hand off to the base View only when every
 * counted panel reports back. Three Timers, ticked only from Update, drive an inactivity drag
 * hint, a pulse hint on the next button and a cooldown between motivation voice-overs, while
 * telemetry is sent on load and on close.
 */
using UnityEngine;
using System.Collections.Generic;
using TelraTia.Extensions;

public class DressUpCustomizationView : View {
    /// <summary>
    /// Joined in Awake with the asset names of the selected body part and mini-game type, separated
    /// by "/", to form the Resources path of the rack prefab.
    /// </summary>
    protected const string RACK_PREFAB_PREFIX = "Prefabs/GameScene/CustomizationItems/";
    public const string COLOR_WHEEL_PREFAB_PREFIX = "Prefabs/GameScene/Trays/ColorWheel";
    private const string PARTICLE_SYSTEM_PREFAB_PATH = "Prefabs/GameScene/Common/StarAnimations/DressUpParticle";
    /// <summary>
    /// Default for m_InactivityTime, which sets the length of both the inactivity timer and the
    /// next-button timer.
    /// </summary>
    private const float INACTIVITY_TIME = 15f;
    private const string HINT_DRAG_ID = "DressUp";
    private const string HINT_NEXT_BUTTON_ID = "NextButton";
    private const float MOTIVATION_TIME = 10f;
    private const float SHOW_NEXT_BUTTON_DELAY = 5f;
    /// <summary>
    /// Added to the first rack item's position to give the starting point of the drag hint.
    /// </summary>
    private readonly Vector3 DRAG_HINT_OFFSET = new Vector3(-50f, -80f, 0);
    /// <summary>
    /// Filled with mini-game type name, body part name and item number, so the arguments A, B and 3
    /// give "A_B_3".
    /// </summary>
    protected string TELEMETRY_EVENT_NAME_FORMAT = "{0}_{1}_{2}";
    #region members

    [SerializeField]
    protected SpringUIPanel m_NextButton;
    [SerializeField]
    protected GameObject m_RackAnchor;
    [SerializeField]
    protected RackItemManager m_RackItemManager;
    [SerializeField]
    protected CustomItemManager m_ColorWheelItemManager;
    [SerializeField]
    protected DraggableItemZone m_IphoneDraggableItemZone;
    [SerializeField]
    protected DraggableItemZone m_IpadDraggableItemZone;
    [SerializeField]
    protected Transform m_IphoneParticleSystemAnchor;
    [SerializeField]
    protected Transform m_IpadParticleSystemAnchor;

    /// <summary>
    /// Assigned in OnViewLoaded and read by the telemetry methods and PlayVOs; before that it holds
    /// the enum default.
    /// </summary>
    protected GameEnums.eBodyPart m_BodyPart;

    [SerializeField]
    protected float m_InactivityTime = INACTIVITY_TIME;
    [SerializeField]
    protected bool m_CanApplyPatterns;
    [SerializeField]
    protected bool m_IsAccessory;
    [SerializeField]
    protected List<UIPanel> m_UIPanels = new List<UIPanel>();

    protected string m_RackItemPrefabPath;

    protected Timer m_NextButtonNotClickedTimer;

    protected bool m_IsNextButtonShown;

    /// <summary>
    /// Set when the flow manager reports used items, so the opening sequence shows the next button
    /// at once.
    /// </summary>
    protected bool m_ShowNextButtonOnStart;

    private Timer m_InactivityTimer;
    private Texture2D m_currentColorRamp;
    /// <summary>
    /// Number of counted panels whose show or hide animation has not yet reported completion.
    /// </summary>
    private int m_UIPanelCount;

    /// <summary>
    /// Taken from the "ACTION" close parameter; when true, closing skips the panel hide animations.
    /// </summary>
    private bool m_IsGoingMainMenu;

    private StarAnimationParticleSystem m_ReactionParticleSystem;

    /// <summary>
    /// Set when the inactivity drag hint fires; OnItemSelected clears it after playing the
    /// first-time confirmation VO.
    /// </summary>
    private bool m_DragHintCompleted;

    private bool m_FirstTimeDressUpVOHint;

    /// <summary>
    /// Cooldown that gates motivation VO; it gets its real length in Awake and first runs when
    /// PlayMotivationVO restarts it.
    /// </summary>
    private Timer m_DressUpMotivationTimer = new Timer(0);
    private bool m_CanPlayMotivationVO = true;
    /// <summary>
    /// Value that SetCanPlayMotivationVO copies into m_CanPlayMotivationVO, so the one method can
    /// both block and unblock playback.
    /// </summary>
    private bool m_SetCanPlayMotivaton;
    private bool m_IsItemSelected;

    /// <summary>
    /// Chosen by SetDeviceAnchors between the tablet and phone zones and handed to the rack items
    /// in OnViewLoaded.
    /// </summary>
    protected DraggableItemZone m_DraggableItemZone;
    protected Transform m_ParticleSystemTransform;

    #endregion

    /// <summary>
    /// SetDeviceAnchors runs first because placing the particle system below reads
    /// m_ParticleSystemTransform, which it assigns.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        SetDeviceAnchors();
        m_DressUpMotivationTimer.StartTime = MOTIVATION_TIME;
        m_SetCanPlayMotivaton = true;
        // Assigned with = rather than +=, so this replaces any handler already on the timer.
        m_DressUpMotivationTimer.m_OnDone = SetCanPlayMotivationVO;
        m_InactivityTimer = new Timer(m_InactivityTime);
        m_InactivityTimer.m_OnDone += OnInactivityTimerDone;

        //Reset hint completion which will allow us to pop the first time vo dressup hint
        m_DragHintCompleted = false;

        m_FirstTimeDressUpVOHint = true;

        m_NextButtonNotClickedTimer = new Timer(m_InactivityTime);        
        m_NextButtonNotClickedTimer.m_OnDone += OnNextButtonNotClickedTimerDone;

        //Instantiate our particle system
        GameObject effectsObject = Instantiate(Resources.Load(PARTICLE_SYSTEM_PREFAB_PATH)) as GameObject;
        m_ReactionParticleSystem = effectsObject.GetComponent<StarAnimationParticleSystem>();
        effectsObject.transform.parent = transform;
        effectsObject.transform.position = m_ParticleSystemTransform.position;

        //Listeners
        SingletonComponent<DressUpFlowManager>.Instance.m_OnItemSelected += OnItemSelected;
        m_ColorWheelItemManager.m_OnColorChanged += OnItemColorChanged;
        m_ColorWheelItemManager.m_OnPatternChanged += OnItemPatternChanged;

        // Built here, so the rack reflects the body part and mini-game type already selected in
        // the flow manager when this view awakes.
        m_RackItemPrefabPath = RACK_PREFAB_PREFIX + SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart.ToString().EnumToAssetName() + "/" + SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName();

        // Attached only when patterns are enabled; OnDestroy checks the same flag before
        // detaching.
        if(m_CanApplyPatterns) {
            m_ColorWheelItemManager.m_OnPatternButtonHintDone += OnPatternHintDone;
        }
    }

    /// <summary>
    /// The Timers advance only through these calls, so while this component is disabled, hints and
    /// the motivation cooldown are paused.
    /// </summary>
    protected virtual void Update() {
        if (m_InactivityTimer != null) {
            m_InactivityTimer.Update();
        }
        if (m_NextButtonNotClickedTimer != null) {
            m_NextButtonNotClickedTimer.Update();
        }
        if(m_DressUpMotivationTimer != null) {
            m_DressUpMotivationTimer.Update();
        }
    }

    /// <summary>
    /// The flow manager unsubscription is skipped when its instance no longer exists, and the color
    /// wheel ones when the reference is null.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if (!SingletonComponent<DressUpFlowManager>.IsInstanceNull) {
            SingletonComponent<DressUpFlowManager>.Instance.m_OnItemSelected -= OnItemSelected;
        }
        if (m_ColorWheelItemManager != null) {
            m_ColorWheelItemManager.m_OnColorChanged -= OnItemColorChanged;
            m_ColorWheelItemManager.m_OnPatternChanged -= OnItemPatternChanged;
        }
        if (m_InactivityTimer != null) {
            m_InactivityTimer.m_OnDone -= OnInactivityTimerDone;
        }
        if(m_CanApplyPatterns) {
            m_ColorWheelItemManager.m_OnPatternButtonHintDone -= OnPatternHintDone;
        }
        if(m_NextButtonNotClickedTimer != null) {
            m_NextButtonNotClickedTimer.m_OnDone -= OnNextButtonNotClickedTimerDone;
        }
    }

    public override void CloseView(Dictionary<string, object> parameters) {
        // Only the exact "GO_TO_MAIN_MENU" value sets the flag; without the key the flag keeps its
        // previous value.
        if (parameters.ContainsKey("ACTION")) {
            m_IsGoingMainMenu = parameters["ACTION"].Equals("GO_TO_MAIN_MENU");
        }

        base.CloseView(parameters);

        //Send the respective telemetry events
        SendViewClosedTelemetryEvents();
    }

    public override void OnViewLoaded(Dictionary<string, object> parameters) {
        base.OnViewLoaded(parameters);

        //Get the item rack
        GameObject rackObject = Instantiate(Resources.Load(m_RackItemPrefabPath)) as GameObject;
        // The rack is parented under the anchor and its local position zeroed, so it sits exactly
        // on the anchor.
        rackObject.transform.parent = m_RackAnchor.transform;
        rackObject.transform.localPosition = Vector3.zero;  //to offset the visual part of the rack
        m_RackItemManager = rackObject.GetComponent<RackItemManager>();
        m_RackItemManager.SetDraggableZoneForItems(m_DraggableItemZone);

        // Items already used for this accessory flag are dimmed on the rack; an empty list dims
        // nothing and leaves the next button waiting for a selection.
        List<int> visualOffRackItems = SingletonComponent<DressUpFlowManager>.Instance.GetUsedItemIds(m_IsAccessory);

        if (visualOffRackItems.Count > 0) {
            m_RackItemManager.SetRackitemVisualOff(visualOffRackItems);            

            m_ShowNextButtonOnStart = true;
        }

        m_ColorWheelItemManager.SetDefaultColorRamp();
        // Unless an item is selected first, the drag hint plays once m_InactivityTime seconds have
        // passed after load.
        m_InactivityTimer.Start();

        //Telemetry Events
        m_BodyPart = SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart;

        SendViewOpenedTelemetryEvents();
    }

    /// <summary>
    /// Each animated panel adds one to the count and its completion callback removes one; rack,
    /// next button and two extra panels give 4, and the base opening runs after the fourth show
    /// completes.
    /// </summary>
    protected override void StartOpeningSequence() {
        m_UIPanelCount = 0;

        ClothingRack rack = m_RackItemManager.GetComponent<ClothingRack>();

        if(rack != null) {
            rack.PanelAnimationComplete = OnItemUIPanelShowDone;
            m_UIPanelCount++;
            rack.Show(true,true);
        }

        // The next button joins the count only when it is shown at start.
        if(m_NextButton != null && m_ShowNextButtonOnStart) {
            m_NextButton.PanelAnimationComplete = OnItemUIPanelShowDone;
            m_UIPanelCount++;
            ShowNextButton();
        }

        foreach(UIPanel panel in m_UIPanels) {
            panel.PanelAnimationComplete = OnItemUIPanelShowDone;
            m_UIPanelCount++;

            panel.Show(true, true);
        }
    }

    /// <summary>
    /// VO and both hints stop first on either path.
    /// </summary>
    protected override void StartClosingSequence() {
        VOController.Instance.StopVO(false, true);
        SingletonComponent<HintManager>.Instance.StopHint(HINT_DRAG_ID);
        SingletonComponent<HintManager>.Instance.StopHint(HINT_NEXT_BUTTON_ID);

        if (m_IsGoingMainMenu) {
            base.StartClosingSequence();
        } else {
            //Animate UI Panels
            m_UIPanelCount = 0;

            ClothingRack rack = m_RackItemManager.GetComponent<ClothingRack>();

            if(rack != null) {
                rack.PanelAnimationComplete = OnItemUIPanelHideDone;
                m_UIPanelCount++;
                rack.Hide(true,true);
            }

            foreach (UIPanel panel in m_UIPanels) {
                panel.PanelAnimationComplete = OnItemUIPanelHideDone;
                m_UIPanelCount++;

                panel.Hide(true, true);
            }

            // The next button is hidden but not counted, so closing does not wait for its
            // animation.
            if (m_NextButton != null) {
                m_NextButton.Hide(true,true);
            }
        }
    }

    protected virtual void OnItemColorChanged(Texture2D colorRamp) {
        // Stored so OnItemSelected can reapply the last ramp to a newly selected item; if no color
        // change has arrived yet, that stored value is null.
        m_currentColorRamp = colorRamp;

        m_RackItemManager.ChangeRackItemColor(colorRamp);
        SingletonComponent<DressUpFlowManager>.Instance.ChangePuppetColorRamp(SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart, m_IsAccessory, colorRamp);
    }

    protected virtual void OnItemPatternChanged(Texture2D pattern) {
        m_RackItemManager.ChangeRackItemPattern(pattern);
        SingletonComponent<DressUpFlowManager>.Instance.ChangePuppetPattern(SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart, m_IsAccessory, pattern);
    }

    protected override void OnViewOpened() {
        base.OnViewOpened();
        PlayVOs();
    }

    /// <summary>
    /// Marking the button shown stops OnItemSelected and OnPatternHintDone from showing it again;
    /// the not-clicked timer starts with it.
    /// </summary>
    protected virtual void ShowNextButton() {
        m_IsNextButtonShown = true;
        m_NextButtonNotClickedTimer.Start();
        m_NextButton.Show(true,true);
    }

    /// <summary>
    /// Only DRESS, SHOES and HAIR send a selection event, DRESS through the Top events, and HAIR
    /// sends no pattern; a missing color or pattern ramp is reported as "None". Every body part
    /// then sends the complete events.
    /// </summary>
    protected virtual void SendViewClosedTelemetryEvents() {
        //Telemetry Values
        string miniGameTypeName = SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName();
        string bodyPartName = m_BodyPart.ToString().EnumToAssetName();
        string itemNumber = string.Empty;
        string eventName = string.Empty;
        string colorRamp = string.Empty;
        string patternRamp = string.Empty;

        switch (m_BodyPart) {
            case GameEnums.eBodyPart.DRESS:
                itemNumber = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressItemNumber.ToString();
                eventName = string.Format(TELEMETRY_EVENT_NAME_FORMAT, miniGameTypeName, bodyPartName, itemNumber);

                colorRamp = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressColorRamp == null ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressColorRamp.name;
                patternRamp = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressPatternRamp == null ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressPatternRamp.name;

                Telemetry.Customize_Top_Select(eventName, colorRamp, patternRamp);

                if(GenericFunctions.IsPaidUser()) {
                    Telemetry.Customize_Top_Select_Paid(eventName, colorRamp, patternRamp);
                } else {
                    Telemetry.Customize_Top_Select_Trial(eventName, colorRamp, patternRamp);
                }

                break;
            case GameEnums.eBodyPart.SHOES:
                itemNumber = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoeItemNumber.ToString();
                eventName = string.Format(TELEMETRY_EVENT_NAME_FORMAT, miniGameTypeName, bodyPartName, itemNumber);

                colorRamp = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoeColorRamp == null ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoeColorRamp.name;
                patternRamp = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoePatternRamp == null ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoePatternRamp.name;

                Telemetry.Customize_Shoes_Select(eventName, colorRamp, patternRamp);

                if(GenericFunctions.IsPaidUser()) {
                    Telemetry.Customize_Shoes_Select_Paid(eventName, colorRamp, patternRamp);
                } else {
                    Telemetry.Customize_Shoes_Select_Trial(eventName, colorRamp, patternRamp);
                }

                break;
            case GameEnums.eBodyPart.HAIR:
                itemNumber = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.HairItemNumber.ToString();
                eventName = string.Format(TELEMETRY_EVENT_NAME_FORMAT, miniGameTypeName, bodyPartName, itemNumber);                

                colorRamp = SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.HairColorRamp == null ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.HairColorRamp.name;

                Telemetry.Customize_Hair_Select(eventName, colorRamp);

                if(GenericFunctions.IsPaidUser()) {
                    Telemetry.Customize_Hair_Select_Paid(eventName, colorRamp);
                } else {
                    Telemetry.Customize_Hair_Select_Trial(eventName, colorRamp);
                }

                break;
        }

        Telemetry.Customize_Complete(m_BodyPart.ToString().EnumToAssetName());

        if(GenericFunctions.IsPaidUser()) {
            Telemetry.Customize_Complete_Paid(m_BodyPart.ToString().EnumToAssetName());
        } else {
            Telemetry.Customize_Complete_Trial(m_BodyPart.ToString().EnumToAssetName());
        }
    }

    /// <summary>
    /// Sends the general start event, then the paid or trial variant.
    /// </summary>
    protected virtual void SendViewOpenedTelemetryEvents() {
        Telemetry.Customize_Start(m_BodyPart.ToString().EnumToAssetName());

        if(GenericFunctions.IsPaidUser()) {
            Telemetry.Customize_Start_Paid(m_BodyPart.ToString().EnumToAssetName());
        } else {
            Telemetry.Customize_Start_Trial(m_BodyPart.ToString().EnumToAssetName());
        }
    }

    protected virtual void SetDeviceAnchors() {
        // The unused zone is deactivated so only the chosen one stays active, and the particle
        // anchor is taken from the same device branch.
        if (HardwareManager.Instance.IsTablet()) {
            m_DraggableItemZone = m_IpadDraggableItemZone;
            m_IphoneDraggableItemZone.gameObject.SetActive(false);

            m_ParticleSystemTransform = m_IpadParticleSystemAnchor;
        } else {
            m_DraggableItemZone = m_IphoneDraggableItemZone;
            m_IpadDraggableItemZone.gameObject.SetActive(false);

            m_ParticleSystemTransform = m_IphoneParticleSystemAnchor;
        }
    }

    #region event handlers
    private void OnItemSelected() {
        // Stopping the inactivity timer keeps the drag hint from firing after a selection.
        m_InactivityTimer.Stop();
        m_IsItemSelected = true;
        SingletonComponent<HintManager>.Instance.StopHint(HINT_DRAG_ID);
        m_ReactionParticleSystem.PlayParticleSystem(OnDressUpParticleSystemDone);

        // Reapplies the stored ramp so the newly selected item takes the wheel's current color.
        OnItemColorChanged(m_currentColorRamp);

        // Without patterns the next button appears on the first selection; with patterns
        // OnPatternHintDone shows it.
        if(m_NextButton != null && !m_IsNextButtonShown && !m_CanApplyPatterns) {
            ShowNextButton();
        }

        // The first-time confirmation VO plays only on the first selection after the drag hint has
        // fired; any other selection plays motivation VO if the cooldown allows.
        if (m_FirstTimeDressUpVOHint && m_DragHintCompleted) {
            m_FirstTimeDressUpVOHint = false;
            m_DragHintCompleted = false;

            PlayHintConfirmFTUXVO();
        } else if (m_CanPlayMotivationVO) {
            PlayMotivationVO();
        }
    }

    private void OnItemUIPanelShowDone(bool isHidden) {
        // Only show completions (isHidden false) count here.
        if (!isHidden) {
            m_UIPanelCount--;

            if (m_UIPanelCount <= 0) {
                //Position the rack items on the first item's position
                m_RackItemManager.ResetAllRackItemInitialPosition();

                //Spin the tray
                m_ColorWheelItemManager.SpinTray();

                // Reset so a count pushed below zero does not carry into the closing sequence.
                m_UIPanelCount = 0;
                base.StartOpeningSequence();
            }
        }
    }

    private void OnItemUIPanelHideDone(bool isHidden) {
        // Only hide completions (isHidden true) count here; reaching zero hands off to the base
        // closing sequence.
        if (isHidden) {
            m_UIPanelCount--;

            if (m_UIPanelCount <= 0) {
                m_UIPanelCount = 0;
                base.StartClosingSequence();
            }
        }
    }

    private void OnInactivityTimerDone() {
        Vector3 positionOfFirstRackItem = m_RackItemManager.GetPositionOfFirstRackItem();
        // The hint moves from the offset first rack item to the particle anchor, which is
        // converted to GUI space first.
        Vector3 particleSystemHintPosition = GenericFunctions.GetGUIPosition(m_ParticleSystemTransform.position);

        SingletonComponent<HintManager>.Instance.StartMoveToPositionHint(positionOfFirstRackItem + DRAG_HINT_OFFSET, particleSystemHintPosition, HINT_DRAG_ID, GameConstants.HINT_DELAY);

        m_DragHintCompleted = true;
    }    

    private void OnNextButtonNotClickedTimerDone() {
        // Pulses the next button once the not-clicked timer ends after ShowNextButton.
        SingletonComponent<HintManager>.Instance.StartPulseHint(m_NextButton.gameObject, GameConstants.HINT_DELAY, HINT_NEXT_BUTTON_ID);
    }

    #endregion

    #region VOs
    protected virtual void PlayVOs(){
        switch(m_BodyPart){
            case GameEnums.eBodyPart.DRESS:
                VOController.Instance.PlayRandomVO(VOData.DRESSUP_DRESS_SELECTION_INTRO);
                break;
            case GameEnums.eBodyPart.HAIR:
                VOController.Instance.PlayRandomVO(VOData.DRESSUP_HAIR_SELECTION_INTRO);
                break;
            case GameEnums.eBodyPart.SHOES:
                VOController.Instance.PlayRandomVO(VOData.DRESSUP_SHOES_SELECTION_INTRO);
                break;
        }
    }

    protected virtual void PlayHintConfirmFTUXVO() {
        VOController.Instance.PlayRandomVO(VOData.DRESSUP_CONFIRM_FTUX);
    }

    /// <summary>
    /// Trace: the flag is set false, so SetCanPlayMotivationVO blocks playback; the flag goes back
    /// to true and the timer restarts, and MOTIVATION_TIME seconds later its OnDone copies true
    /// back. Selections therefore play at most one motivation VO per 10 seconds.
    /// </summary>
    protected virtual void PlayMotivationVO() {
        m_SetCanPlayMotivaton = false;
        SetCanPlayMotivationVO();
        m_SetCanPlayMotivaton = true;
        m_DressUpMotivationTimer.Restart();

        VOController.Instance.PlayRandomVO(VOData.GENERAL_MOTIVATION);
    }

    private void SetCanPlayMotivationVO() {
        m_CanPlayMotivationVO = m_SetCanPlayMotivaton;
    }
    #endregion
    #region Hints
    /// <summary>
    /// Runs when the selection particle effect finishes; the pattern hint it starts ends in
    /// OnPatternHintDone.
    /// </summary>
    private void OnDressUpParticleSystemDone(StarAnimationParticleSystem particle) {
        if(m_CanApplyPatterns) {
            m_ColorWheelItemManager.PlayPatternButtonHint();
        }        
    }

    private void OnPatternHintDone() {
        // The m_IsItemSelected check keeps the next button hidden if the pattern hint ends before
        // any item has been selected.
        if (m_NextButton != null && !m_IsNextButtonShown && m_IsItemSelected) {
            ShowNextButton();
        }
    }
    #endregion
}
