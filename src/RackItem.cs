/*
 * Controls one clothing item on a dress-up rack and decides how each touch on it is handled. On
 * wake it sets up its material, a drag trail effect and its collider, then looks up an achievement
 * that rewards this item: if one exists and is unfinished, a gift model replaces the item and
 * dragging is disabled. Touch callbacks compare the world-space distance moved with a threshold,
 * so a short press is a tap and a longer one is a drag. A tap or a drop inside a zone equips the
 * clothing, while a cancel or any other drop sends the item back to its saved rack transform. It
 * reports touch start, touch end and placement to its RackItemManager, which cancels touches on
 * other items and owns the clone container that is destroyed whenever this item returns.
 */
using UnityEngine;
using TelraTia.Extensions;

/// <summary>
/// This class is to control a rack item, handle place and remove item from the rack.
/// </summary>
public class RackItem : DraggableItem
{
    #region Constants
    private const string PARTICLE_SYSTEM_PREFAB_PATH =
        "Prefabs/GameScene/Common/StarAnimations/DragTrail";
    /// <summary>
    /// Measured in GUI camera world units on x and y only, for example a move from (0,0) to (12,16)
    /// is exactly 20 and counts as a drag.
    /// </summary>
    public const float DRAG_THRESHOLD = 20f;

    // Colors.
    public const float ALPHA_INITIAL = 1f;
    public const float ALPHA_SELECTED = 0.5f;
    #endregion

    #region Inspector variables

    [Header("Anchors")]
    [SerializeField] protected GameObject m_UnlockedAnchor;
    [SerializeField] protected GameObject m_LockedAnchor;

    [Header("Others")]
    [SerializeField] protected RackItemManager m_RackItemManager = null;
    [SerializeField] protected MeshRenderer m_ItemToDisplay;
    [SerializeField] protected GameEnums.eMinigames m_MiniGameType;
    [SerializeField] protected int m_ItemNumber = 0;
    #endregion

    #region Member variables
    protected CustomAchievement m_Achievement;
    /// <summary>
    /// Written in OnTouchBegan and read by OnTouchMoved and OnTouchEnded; only its x and y matter
    /// because distances use Vector2.
    /// </summary>
    protected Vector3 m_InitialTouchWorldPosition;
    protected BoxCollider m_Collider;
    protected Vector3 m_UnlockedColliderSize;
    protected Vector3 m_UnlockedColliderCentre;
    /// <summary>
    /// Replaces the unlocked collider while a gift is shown, so the hit area matches the gift
    /// rather than the hidden item.
    /// </summary>
    private readonly Vector3 LOCKED_GIFT_COLLIDER_SIZE = new Vector3(150, 150, 1);
    private readonly Vector3 LOCKED_GIFT_COLLIDER_CENTER_OFFSET = new Vector3(0, 7, 0);
    private StarAnimationParticleSystem m_ParticleSystem;
    /// <summary>
    /// Set once the threshold is crossed and cleared at touch end. It stops the trail from
    /// restarting on every move and stops a drag that comes back near its start from counting as a
    /// tap.
    /// </summary>
    private bool m_IsDragging;
    /// <summary>
    /// Cleared by CancelTouch so that the remaining moves and the end of a cancelled touch are
    /// ignored, and set again on the next touch began.
    /// </summary>
    private bool m_IsValidInput = true;
    private Vector3 m_InitialLocalPosition;
    private Quaternion m_InitialLocalRotation;
    /// <summary>
    /// When false, SetOriginalItemBack leaves the transform where it is and then sets this flag
    /// back to true. A false value also blocks taps.
    /// </summary>
    private bool m_IsOnRack = true;
    #endregion

    #region Member properties
    public MeshRenderer ItemToBeDisplayed
    {
        get { return m_ItemToDisplay; }
    }

    public int Id
    {
        get { return m_ItemNumber; }
    }

    public bool IsOnRack
    {
        set { m_IsOnRack = value; }
    }
    
    public Vector3 InitialTouchWorldosition
    {
        set { m_InitialTouchWorldPosition = value; }
    }

    public Vector3 InitialLocalPosition
    {
        get { return m_InitialLocalPosition; }
        set { m_InitialLocalPosition = value; }
    }

    public Quaternion InitialLocalRotation
    {
        get { return m_InitialLocalRotation; }
        set { m_InitialLocalRotation = value; }
    }
    
    public TouchableComponent TouchableComponent
    {
        get { return m_TouchableComponent; }
    }
    #endregion
    
    #region Main Logic

    protected override void Awake()
    {
        // Renderer.material gives this renderer its own material instance, so the shader, pattern
        // and later ramp changes made by the manager affect only this item.
        m_ItemToDisplay.material.shader = Shader.Find("Unlit/TelraTia-ColorRampPattern");
        m_ItemToDisplay.material.SetTexture("_PatternTex", Resources.Load("Textures/Patterns/Transparent") as Texture);
        
        base.Awake();
        m_CameraToUse = CameraManager.Instance.GUICamera;

        // Create the drag trail particle system.
        GameObject particleSystemObj =
            Instantiate(Resources.Load(PARTICLE_SYSTEM_PREFAB_PATH)) as GameObject;
        // Parented at zero local offset so the trail follows the item while it is dragged.
        m_ParticleSystem = particleSystemObj.GetComponent<StarAnimationParticleSystem>();
        particleSystemObj.transform.parent = transform;
        particleSystemObj.transform.localPosition = Vector3.zero;

        // Set up collider.
        m_Collider = GetComponent<BoxCollider>();
        // The unlocked collider must be saved before CalcLockState runs, because the locked branch
        // overwrites it and the unlocked branch restores it from these fields.
        m_UnlockedColliderCentre = m_Collider.center;
        m_UnlockedColliderSize = m_Collider.size;

        // Calculate if the rack item is locked and if so set up the gift.
        CalcLockState();
    }

    /// <summary>
    /// Empty override, so the base class Start logic does not run for rack items.
    /// </summary>
    protected override void Start()
    {
    }
    
    #region Touch Events

    public override bool OnTouchBegan(TouchEvent evt)
    {
        m_IsValidInput = true;

        // Save the position of the first touch for the purpose of setting the drag threshold.
        Vector3 initialTouchPosition = new Vector3(evt.position.x, evt.position.y, 0.0f);
        // The touch is converted with the same GUI camera that OnTouchMoved and OnTouchEnded use,
        // so the distances between points are comparable.
        m_InitialTouchWorldPosition = CameraManager.Instance.GUICamera.ScreenToWorldPoint(initialTouchPosition);

        // Cancel the touch for all the other items on the rack if this is the only one allowed to be selected.
        if (m_AllowDragging)
        {
            // Only draggable, that is unlocked, items report to the manager, which cancels the
            // touch on any other item that is still selected.
            m_RackItemManager.OnRackItemTouchBegan(this);
        }

        // An active locked anchor means CalcLockState found an unfinished achievement. The manager
        // throttles the voice-over with its own timer.
        if (m_LockedAnchor.activeSelf)
        {
            m_RackItemManager.PlayGiftTappedVO();
        }

        return base.OnTouchBegan(evt);
    }

    public override void OnTouchMoved(TouchEvent evt)
    {
        if (m_TouchableComponent.m_TouchComponentState == TouchableComponent.TouchableComponentState.TouchCancel)
        {
            OnBackToInitialPosition();
        }
        else if (m_AllowDragging && m_IsValidInput)
        {
            // Set the drag threshold.
            Vector3 currentTouchPosition = new Vector3(evt.position.x, evt.position.y, 0.0f);
            Vector3 currentTouchWorldPosition = CameraManager.Instance.GUICamera.ScreenToWorldPoint(currentTouchPosition);
            float dist = Vector2.Distance(m_InitialTouchWorldPosition, currentTouchWorldPosition);
            // Below the threshold the base move is never called, so small finger jitter leaves the
            // item in place.
            if (dist >= DRAG_THRESHOLD)
            {
                // If dragging was just initiated, toggle the particle system on.
                if (m_ParticleSystem != null && !m_IsDragging)
                {
                    m_ParticleSystem.PlayParticleSystem();
                }

                m_IsDragging = true;
                base.OnTouchMoved(evt);
            }
        }
    }

    public override void OnTouchEnded(TouchEvent evt)
    {
        if (m_TouchableComponent.m_TouchComponentState == TouchableComponent.TouchableComponentState.TouchCancel)
        {
            OnBackToInitialPosition();
        }
        else if (m_AllowDragging && m_IsValidInput)
        {
            // Set the drag threshold.
            Vector3 currentTouchPosition = new Vector3(evt.position.x, evt.position.y, 0.0f);
            Vector3 currentTouchWorldPosition = CameraManager.Instance.GUICamera.ScreenToWorldPoint(currentTouchPosition);
            float dist = Vector2.Distance(m_InitialTouchWorldPosition, currentTouchWorldPosition);
            // A tap needs all three conditions: a short distance, the item still on the rack, and
            // no threshold crossing during this touch. Otherwise the end goes to the base class.
            if (dist < DRAG_THRESHOLD && m_IsOnRack && !m_IsDragging)
            {
                OnItemTapped();
            }
            else
            {
                base.OnTouchEnded(evt);
            }
        }
        
        // Called even when the touch was cancelled or invalid, so the manager releases its
        // selection. It matches the draggable-only notification in OnTouchBegan.
        if (m_AllowDragging)
        {
            m_RackItemManager.OnRackItemTouchEnded(this);
        }
        
        m_IsDragging = false;
    }
    #endregion

    /// <summary>
    /// Called by the manager when another item is touched. It blocks further input from this touch
    /// and sends the item back to the rack.
    /// </summary>
    public void CancelTouch()
    {
        m_IsValidInput = false;
        OnItemDropOutsideZone();
    }
    
    /// <summary>
    /// Captures the current local transform as the rack home that SetOriginalItemBack restores.
    /// </summary>
    public override void ResetInitialPosition()
    {
        base.ResetInitialPosition();
        m_InitialLocalPosition = transform.localPosition;
        m_InitialLocalRotation = transform.localRotation;
    }
    
    /// <summary>
    /// The item is locked only when an achievement rewarding this minigame, body part and item
    /// number exists and is not yet completed. When no achievement is found, the item counts as
    /// unlocked.
    /// </summary>
    protected void CalcLockState()
    {
        // Search for a matching locked item achievement for this rack item.
        m_Achievement = AchievementManager.Instance.FindAchievementWithReward(
            m_MiniGameType, m_RackItemManager.BodyPart, m_ItemNumber);

        if (m_Achievement != null && !m_Achievement.IsCompleted)
        {
            // Locked item case.
            m_AllowDragging = false;
            m_UnlockedAnchor.SetActive(false);
            m_LockedAnchor.SetActive(true);

            // Load the gift object.
            string uberOrGeneric = "Generic";
            string prefabName = "GenericGift";
            if (m_Achievement.IsUber)
            {
                // Uber gifts load from a folder named after the character that the minigame maps
                // to. All other gifts load from the Generic folder.
                uberOrGeneric = GameConstants.MINIGAME_TO_CHARACTERS[m_MiniGameType].ToString().EnumToAssetName();
                prefabName = "UberGift";
            }

            string assetFolderBodyPart = m_RackItemManager.BodyPart.ToString().EnumToAssetName();
            // Item numbers above 5 are accessories, so item 6 loads from "<body part
            // folder>/Accessory" while item 5 loads from the body part folder itself.
            if (m_ItemNumber > 5)
            {
                assetFolderBodyPart += "/Accessory";
            }

            string resourceLookupPath = string.Format(
                "Prefabs/CollectionSystem/CustomizationItems/{0}/{1}/{2}",
                uberOrGeneric, assetFolderBodyPart, prefabName);

            // Instantiate the gift game object and reposition as needed.
            Transform giftTransform = Resources.Load<Transform>(resourceLookupPath);
            // If the prefab is missing, no gift is shown, the collider keeps its previous size,
            // and dragging stays disabled.
            if (giftTransform != null)
            {
                giftTransform = Instantiate<Transform>(giftTransform);
                if (giftTransform != null)
                {
                    // Set the gift as a child of the locked anchor.
                    giftTransform.parent = m_LockedAnchor.transform;
                    giftTransform.localPosition = Vector3.zero;
                    giftTransform.localScale = Vector3.one;

                    // Now set up the gift's collider based on the gift's size and adjust the rack item's
                    // collider position based on the gift's position.
                    Vector3 colliderPos = m_LockedAnchor.transform.localPosition +
                        giftTransform.GetChild(0).transform.localPosition;

                    // For example, an anchor at (0,-20,0) with a gift child at (0,5,0) gives a 150
                    // by 150 by 1 collider centred at (0,-8,0) after the offset is added.
                    SetUpCollider(LOCKED_GIFT_COLLIDER_SIZE,
                        colliderPos + LOCKED_GIFT_COLLIDER_CENTER_OFFSET);

                }
            }
        }
        else
        {
            // Unlocked item case.
            m_AllowDragging = true;
            m_UnlockedAnchor.SetActive(true);
            m_LockedAnchor.SetActive(false);
            // Restores the collider values saved in Awake.
            SetUpCollider(m_UnlockedColliderSize, m_UnlockedColliderCentre);
        }
    }

    protected override void OnBackToInitialPosition()
    {
        base.OnBackToInitialPosition();
        // Reset the rotation and position of the rack item back to the original rack position.
        SetOriginalItemBack();
    }

    /// <summary>
    /// The item goes back to the rack first, and then the clothing is changed and the manager hides
    /// this item.
    /// </summary>
    protected override void OnItemDropInsideZone(DraggableItemZone zone)
    {
        SetOriginalItemBack();
        SwapClothing();
    }

    protected override void OnItemDropInsideWrongZone()
    {
        OnBackToInitialPosition();
    }

    protected override void OnItemDropOutsideZone()
    {
        OnBackToInitialPosition();
    }

    /// <summary>
    /// This function is called when the player has tapped on a valid rack item.
    /// </summary>
    protected virtual void OnItemTapped()
    {
        SwapClothing();
    }
    #endregion

    #region Dress Up Flow

    /// <summary>
    /// Changes the puppet's clothing.
    /// </summary>
    protected virtual void ChangeClothing()
    {
        SingletonComponent<DressUpFlowManager>.Instance.ChangePuppetClothing(
            m_RackItemManager.BodyPart,
            m_ItemNumber);
    }
    #endregion

    /// <summary>
    /// The order of steps is: change the puppet's clothing, let the manager hide this item and show
    /// the others, mark the body part complete, then play a reaction animation.
    /// </summary>
    private void SwapClothing()
    {
        // Equips/removes the selected clothing.
        ChangeClothing();

        // Have the rack item manager handle any clothing item selection logic.
        m_RackItemManager.OnRackItemPlaced(this);

        // Set rack completed.
        SingletonComponent<DressUpFlowManager>.Instance.SetBodyPartCompleted(
            m_RackItemManager.BodyPart);

        // Call default reactions depending on which body part is changed.
        if (m_RackItemManager.BodyPart == GameEnums.eBodyPart.SHOES)
        {
            // Play the select animation once after changing shoes.
            SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation(
                "MainMenuSelect", WrapMode.Once);
        }
        else
        {
            // Randomly choose a reaction animation for other body parts.
            int randIndex = UnityEngine.Random.Range(0, PuppetAnimationConstants.DRESS_UP_REACTION_ANIMATION_NAMES.Count);
            // Integer Random.Range excludes its upper bound, so with three names the index is 0, 1
            // or 2.
            SingletonComponent<DressUpFlowManager>.Instance.PuppetAnimationPlayer.PlayAnimation(
                PuppetAnimationConstants.DRESS_UP_REACTION_ANIMATION_NAMES[randIndex],
                WrapMode.Once);
        }
    }

    /// <summary>
    /// Runs on every return and every drop inside a zone. It stops the trail and has the manager
    /// destroy its clone container, which also removes that container's rack item from the
    /// manager's list.
    /// </summary>
    private void SetOriginalItemBack()
    {
        if (m_IsOnRack)
        {
            transform.localPosition = m_InitialLocalPosition;
            transform.localRotation = m_InitialLocalRotation;
        }
        // Setting this back to true ensures the next return restores the transform even if a
        // caller had set it to false.
        m_IsOnRack = true;

        if (m_ParticleSystem != null)
        {
            m_ParticleSystem.StopParticleSystem();
        }

        m_RackItemManager.DestroyCurrentDraggableItemContainer();
    }

    private void SetUpCollider(Vector3 size, Vector3 center)
    {
        m_Collider.size = size;
        m_Collider.center = center;
    }

    /// <summary>
    /// If no child is named UnlockedAnchor, every child is moved under a new UnlockedAnchor and the
    /// method runs once more. On that second pass the new anchor is the only child, so nothing is
    /// destroyed. Otherwise, any child that is neither anchor is destroyed, and a LockedAnchor is
    /// created if none exists.
    /// </summary>
    [ContextMenu("Find Anchors")]
    public void ContextFindAnchors()
    {
        System.Collections.Generic.List<GameObject> childObjects = new System.Collections.Generic.List<GameObject>();
        foreach (Transform child in transform)
        {
            if (string.Compare(child.name, "UnlockedAnchor") == 0)
            {
                m_UnlockedAnchor = child.gameObject;
            }
            else if (string.Compare(child.name, "LockedAnchor") == 0)
            {
                m_LockedAnchor = child.gameObject;
            }
            else
            {
                childObjects.Add(child.gameObject);
            }
        }

        if (m_UnlockedAnchor == null)
        {
            ContextReparentUnlockedItems();
            ContextFindAnchors();
            return;
        }

        foreach (GameObject child in childObjects)
        {
            // DestroyImmediate is used because this runs from the editor context menu, where the
            // deferred Destroy is not available outside play mode.
            DestroyImmediate(child);
        }

        if (m_LockedAnchor == null)
        {
            m_LockedAnchor = new GameObject("LockedAnchor");
            m_LockedAnchor.transform.parent = transform;
            m_LockedAnchor.transform.localPosition = Vector3.zero;
            m_LockedAnchor.transform.localScale = Vector3.one;
        }
    }

    [ContextMenu("Reparent Unlocked Items")]
    private void ContextReparentUnlockedItems()
    {
        // An existing child named UnlockedAnchor is reused instead of creating a second one.
        Transform existingUnlockAnchor = transform.FindChild("UnlockedAnchor");
        if (existingUnlockAnchor != null)
        {
            m_UnlockedAnchor = existingUnlockAnchor.gameObject;
        }

        if (m_UnlockedAnchor == null)
        {
            // The children are collected before any reparenting, because changing parents while
            // enumerating the transform would change the set being iterated.
            System.Collections.Generic.List<Transform> childObjects = new System.Collections.Generic.List<Transform>();
            foreach (Transform child in transform)
            {
                childObjects.Add(child);
            }

            m_UnlockedAnchor = new GameObject("UnlockedAnchor");
            m_UnlockedAnchor.transform.parent = transform;
            m_UnlockedAnchor.transform.localPosition = Vector3.zero;
            m_UnlockedAnchor.transform.localScale = Vector3.one;

            for (int i = 0; i < childObjects.Count; i++)
            {
                childObjects[i].parent = m_UnlockedAnchor.transform;
            }
        }
    }
}
