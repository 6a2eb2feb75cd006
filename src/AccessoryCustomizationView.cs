/*
 * Drives the accessory-selection screen of the dress-up flow. It points the base view at the rack
 * prefabs for the current body part and minigame, links the remove zone to the rack manager, and
 * gives the accessory strings their drop when opening starts. A five-second timer, started on open
 * unless the next button shows from the start, reveals that button if it is still hidden. On close
 * it reports each used accessory ID and the edited part's colour ramp, with paid and trial
 * variants. Intro voice lines come from one pool that mixes minigame intros with body-part lines.
 */
using TelraTia.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class AccessoryCustomizationView : DressUpCustomizationView 
{
    private const float TIMER_TIME = 5.0f;
    private const float INACTIVITY_TIME = 3.0f;
    private Timer m_CheckButtonTimer;
    private RemoveItemZone m_RemoveItemZone;

	protected string TELEMETRY_ACCESSORY_EVENT_NAME_FORMAT = "{0}_{1}_Accessory_{2}";

    [SerializeField]
    private List<Transform> m_IphoneParticleSystemAnchors = new List<Transform>();

    [SerializeField]
    private List<Transform> m_IpadParticleSystemAnchors = new List<Transform>();
	
	protected override void Awake ()
	{
        // Assigned before base.Awake runs, so any use of the inactivity time during base setup
        // already sees 3 seconds.
        m_InactivityTime = INACTIVITY_TIME;
		base.Awake ();
        m_CheckButtonTimer = new Timer(TIMER_TIME);
        m_CheckButtonTimer.IsHandlingPauseManager = true;
        m_CheckButtonTimer.m_OnDone += OnCheckButtonTimerDone;
	}
	
	protected override void Update ()
	{
        base.Update();
        if(m_CheckButtonTimer != null)
        {
            m_CheckButtonTimer.Update();
        }
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(m_CheckButtonTimer != null)
        {
            // Unsubscribing drops the timer's link to this view's handler once the view is gone.
            m_CheckButtonTimer.m_OnDone -= OnCheckButtonTimerDone;
        }
    }
	
    public override void OnViewLoaded (Dictionary<string, object> parameters)
    {
        // Built before base.OnViewLoaded so the base load sees the path for the current body part
        // and minigame, ending in the minigame's asset name under the Acessories folder.
        m_RackItemPrefabPath = RACK_PREFAB_PREFIX + SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart.ToString().EnumToAssetName() + "/Acessories/" + SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName() ;

        base.OnViewLoaded(parameters);
        
        // Placed after base.OnViewLoaded, so the zone gets whatever manager the base load left in
        // m_RackItemManager. The zone itself is picked in SetDeviceAnchors.
        m_RemoveItemZone.RackItemManager = m_RackItemManager;

    }

    protected override void OnViewOpened ()
    {
        base.OnViewOpened ();

        // When the next button shows from the start the timer is not needed. Otherwise it reveals
        // the button after TIMER_TIME seconds.
        if(!m_ShowNextButtonOnStart)
        {
            m_CheckButtonTimer.Start();
        }
    }

    protected override void SendViewClosedTelemetryEvents ()
    {
        string minigame = SingletonComponent<DressUpFlowManager>.Instance.MiniGameType.ToString().EnumToAssetName();
        string bodyPart = m_BodyPart.ToString().EnumToAssetName();

       

        // Each accessory ID used on this body part becomes one string through the format field,
        // minigame_bodypart_Accessory_ID.
        List<int> assetIDs = new List<int>(SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.GetUsedItemId(m_BodyPart , true));
        string[] accParameter = new string[assetIDs.Count];

        for(int i = 0 ; i < assetIDs.Count ; i ++)
        {
            accParameter[i] = string.Format(TELEMETRY_ACCESSORY_EVENT_NAME_FORMAT , minigame , bodyPart , assetIDs[i].ToString()); 
        }

        // Each case reads that part's accessory colour ramp, reporting "None" when no ramp is set.
        // It then sends the general event plus the paid or trial variant. Other body parts send no
        // selection event.
        string ramp = string.Empty;
        switch(m_BodyPart)
        {

        case GameEnums.eBodyPart.DRESS:
            ramp = (SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressAccessoriesColorRamp == null) ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.DressAccessoriesColorRamp.name;
            Telemetry.Customize_Top_Select_Accessory(accParameter, ramp);

            if(GenericFunctions.IsPaidUser())
            {
                Telemetry.Customize_Top_Select_Accessory_Paid(accParameter, ramp);
            }
            else
            {
                Telemetry.Customize_Top_Select_Accessory_Trial(accParameter, ramp);
            }
            break;

        case GameEnums.eBodyPart.SHOES:
            ramp = (SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoeAccessoriesColorRamp == null) ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.ShoeAccessoriesColorRamp.name;
            Telemetry.Customize_Shoes_Select_Accessory(accParameter, ramp);

            if(GenericFunctions.IsPaidUser())
            {
                Telemetry.Customize_Shoes_Select_Accessory_Paid(accParameter, ramp);
            }
            else
            {
                Telemetry.Customize_Shoes_Select_Accessory_Trial(accParameter, ramp);
            }

            break;

        case GameEnums.eBodyPart.HAIR:
            ramp = (SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.HairAccessoriesColorRamp == null) ? "None" : SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet.HairAccessoriesColorRamp.name;
            Telemetry.Customize_Hair_Select_Accessory(accParameter, ramp);

            if(GenericFunctions.IsPaidUser())
            {
                Telemetry.Customize_Hair_Select_Accessory_Paid(accParameter, ramp);
            }
            else
            {
                Telemetry.Customize_Hair_Select_Accessory_Trial(accParameter, ramp);
            }
            break;
        }

		// The completion events are sent for every body part, whichever case ran above.
		Telemetry.Customize_Accessory_Complete(m_BodyPart.ToString().EnumToAssetName());

		if(GenericFunctions.IsPaidUser())
		{
			Telemetry.Customize_Accessory_Complete_Paid(m_BodyPart.ToString().EnumToAssetName());
		}
		else
		{
			Telemetry.Customize_Accessory_Complete_Trial(m_BodyPart.ToString().EnumToAssetName());
		}
    }
    
    protected override void SendViewOpenedTelemetryEvents ()
    {
		Telemetry.Customize_Accessory_Start(m_BodyPart.ToString().EnumToAssetName());
		
		if(GenericFunctions.IsPaidUser())
		{
			Telemetry.Customize_Accessory_Start_Paid(m_BodyPart.ToString().EnumToAssetName());
		}
		else
		{
			Telemetry.Customize_Accessory_Start_Trial(m_BodyPart.ToString().EnumToAssetName());
		}
    }

    protected override void StartOpeningSequence()
	{
		// After the base sequence starts, the rack items' strings get their gravity and push. The
		// cast expects this screen's rack manager to be an AccessoriesRackitemManager.
		base.StartOpeningSequence();
        
        (m_RackItemManager as AccessoriesRackitemManager).ShowStringsItems();
	}

	protected override void PlayVOs ()
	{
        List<VOController.sVOInfo> introVOToPlay = new List<VOController.sVOInfo>();

        // The minigame intro lines and the body-part selection lines form one pool, and one random
        // entry from it is played.
        introVOToPlay.AddRange(VOData.MINIGAME_ACCESSORY_INTROS[SingletonComponent<DressUpFlowManager>.Instance.MiniGameType]);
		
		switch(m_BodyPart)
		{
		case GameEnums.eBodyPart.DRESS:
			introVOToPlay.AddRange(VOData.DRESSUP_DRESS_ACCESSORY_SELECTION);
			break;
		case GameEnums.eBodyPart.HAIR:
			introVOToPlay.AddRange(VOData.DRESSUP_HAIR_ACCESSORY_SELECTION);
			break;
		case GameEnums.eBodyPart.SHOES:
			introVOToPlay.AddRange(VOData.DRESSUP_SHOES_ACCESSORY_SELECTION);
			break;
		}

		VOController.Instance.PlayRandomVO (introVOToPlay);
	}

	protected override void ShowNextButton ()
	{
		base.ShowNextButton ();
		
		VOController.Instance.PlayVO(VOData.CHECKMARK);
	}

	protected override void SetDeviceAnchors()
	{
		base.SetDeviceAnchors();

		// Tablets use the iPad drag zone and anchors, and other devices the iPhone ones. Each
		// anchor list is indexed by the current body part's enum value, so it needs an entry up to
		// the largest value used.
		if(HardwareManager.Instance.IsTablet())
		{	
			m_RemoveItemZone = m_IpadDraggableItemZone.GetComponent<RemoveItemZone>();
			m_ParticleSystemTransform = m_IpadParticleSystemAnchors[(int)SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart];
		}
		else
		{
			m_RemoveItemZone = m_IphoneDraggableItemZone.GetComponent<RemoveItemZone>();
			m_ParticleSystemTransform = m_IphoneParticleSystemAnchors[(int)SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart];
		}
	}

    private void OnCheckButtonTimerDone()
    {
        // The button is shown only if it exists and is still hidden, so the checkmark line in
        // ShowNextButton does not repeat.
        if(m_NextButton != null && !m_IsNextButtonShown)
        {
            ShowNextButton();
        }
    }
}
