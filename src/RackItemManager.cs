using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class manages all rack item.
/// </summary>
public class RackItemManager : MonoBehaviour
{
    /// <summary>
    /// The dragged original moves this far down in z so it sits apart from the clone left on the
    /// rack.
    /// </summary>
    protected const float DRAGGABLE_ITEM_CONTAINER_ZOFFSET = 0.01f;
    /// <summary>
    /// Seconds before the gift-tapped voice line may play again.
    /// </summary>
    protected const float GIFT_TAPPED_DELAY = 10.0f;

    #region Member variables
    [SerializeField] protected GameEnums.eBodyPart m_BodyPart;
    protected GameObject m_CurrentDraggableItemContainer = null;

    [Header("SFX")]
    [SerializeField] protected AudioClip m_RackItemTappedSFX;

    protected RackItem m_CurrentlySelectedItem = null;
    [SerializeField] protected List<RackItem> m_RackItems = new List<RackItem>();
    
    /// <summary>
    /// Only started by PlayGiftTappedVO; its done callback re-arms the voice line.
    /// </summary>
    protected Timer m_GiftTappedVOTimer = new Timer(0.0f);
    protected bool m_CanPlayTappedVO = true;
    #endregion
    
    #region Member Properties
    public GameObject CurrentDraggableItemContainer
    {
        get { return m_CurrentDraggableItemContainer; }
    }
    public GameEnums.eBodyPart BodyPart
    {
        get { return m_BodyPart; }
    }
    #endregion

    protected virtual void Awake()
    {
        m_GiftTappedVOTimer.m_OnDone = SetCanPlayTappedVO;
    }

    protected virtual void Update()
    {
        if (m_GiftTappedVOTimer != null)
        {   
            m_GiftTappedVOTimer.Update();
        }
    }

    protected virtual void OnDestroy()
    {
        DestroyCurrentDraggableItemContainer();
    }
        
    #region Weird code
    /// <summary>
    /// The clone stays on the rack while the original becomes the draggable container. Both objects
    /// must carry a RackItem. Only one container is tracked, so a second call overwrites the
    /// reference.
    /// </summary>
    public virtual GameObject Clone( GameObject objToClone )
    {
        GameObject clonedGameObject = null ;
        if ( objToClone != null )
        {
            // Create a copy
            clonedGameObject = Instantiate( objToClone ) ;
            if ( clonedGameObject != null )
            {
                // Assign its name
                clonedGameObject.name = objToClone.name ;

                // Assign its parent
                clonedGameObject.transform.parent = objToClone.transform.parent ;

                // Assign its local position
                clonedGameObject.transform.localPosition = objToClone.transform.localPosition ;

                // Assign its scale
                clonedGameObject.transform.localScale = objToClone.transform.localScale ;

                // Assign its previous properties
                RackItem originalItem = objToClone.GetComponent<RackItem>();
                RackItem cloneItem = clonedGameObject.GetComponent<RackItem>();
                // Copied after Instantiate because the clone's Awake has already reset its pattern
                // to the transparent texture.
                cloneItem.ItemToBeDisplayed.material.SetTexture("_PatternTex", originalItem.ItemToBeDisplayed.material.GetTexture("_PatternTex"));
                cloneItem.InitialPosition = originalItem.InitialPosition;
                cloneItem.InitialLocalPosition = originalItem.InitialLocalPosition;
                cloneItem.InitialLocalRotation = originalItem.InitialLocalRotation;

                // Add this object to the existing rack item list.
                m_RackItems.Add(cloneItem);
                
                // Move the title part of the rack item a little forward from the current divider panel;
                objToClone.transform.localPosition = new Vector3(objToClone.transform.localPosition.x,
                objToClone.transform.localPosition.y, objToClone.transform.localPosition.z - DRAGGABLE_ITEM_CONTAINER_ZOFFSET);

                // Assigns the new title object to the current draggable item.
                m_CurrentDraggableItemContainer = objToClone;
            }
        }

        return clonedGameObject ;
    }
        
    public void DestroyCurrentDraggableItemContainer()
    {
        if (m_CurrentDraggableItemContainer != null)
        {
            // Remove the container's rack item from the rack item list.
            RackItem rackItem = m_CurrentDraggableItemContainer.GetComponent<RackItem>();
            // Removed from the list before destroying, so later loops over the list never reach a
            // destroyed item.
            if (m_RackItems.Contains(rackItem))
            {
                m_RackItems.Remove(rackItem);
            }
            DestroyImmediate(m_CurrentDraggableItemContainer);
            m_CurrentDraggableItemContainer = null;
        }
    }
    #endregion

    public virtual void OnRackItemPlaced(RackItem itemPlaced)
    {
        // Play sfx.
        AudioManager.Instance.PlaySFX(m_RackItemTappedSFX);

        // Hide the placed item and show all the other items.
        foreach (RackItem item in m_RackItems)
        {
            // Exactly one item ends hidden; any earlier placed item is shown again.
            item.gameObject.SetActive(item != itemPlaced);
        }
    }

    // Adds a zone to the items.
    public void SetDraggableZoneForItems(DraggableItemZone zone)
    {
        foreach (RackItem item in m_RackItems)
        {
            // Zones are appended, so adding the same zone twice lists it twice.
            item.m_TargetZones.Add(zone);
        }
    }

    // Reset the rack item back to their default position.
    public void ResetAllRackItemInitialPosition()
    {
        foreach (RackItem item in m_RackItems)
        {
            item.ResetInitialPosition();
        }
    }
    
    #region Visuals Helper Methods

    public void ChangeRackItemColor(Texture2D ColorRamp)
    {
        foreach(RackItem item in m_RackItems)
        {
            item.ItemToBeDisplayed.material.SetTexture("_RampTex", ColorRamp);
        }
    }

    public void ChangeRackItemPattern(Texture2D pattern)
    {
        foreach (RackItem item in m_RackItems)
        {
            item.ItemToBeDisplayed.material.SetTexture("_PatternTex", pattern);
        }
    }

    public Vector3 GetPositionOfFirstRackItem()
    {
        Vector3 result = Vector3.zero;
        foreach (RackItem item in m_RackItems)
        {
            // Returns the last listed item with Id 1 or 6, or Vector3.zero if there is none.
            if (item.Id == 1 || item.Id == 6)
            {
                result = item.InitialPosition;
            }
        }

        return result;
    }

    public void SetRackitemVisualOff(List<int> itemIds)
    {
        foreach (RackItem item in m_RackItems)
        {
            if (itemIds.Contains(item.Id))
            {
                // Each listed item goes through the full placement, so the sound plays once per
                // item.
                OnRackItemPlaced(item);
            }
        }

        // Placing an item shows all the others again: hide every listed one once all are placed.
        foreach (RackItem item in m_RackItems)
        {
            if (itemIds.Contains(item.Id))
            {
                item.gameObject.SetActive(false);
            }
        }
    }
    
    public RackItem GetRackItemForItemNumber(int itemNumber)
    {
        RackItem result = null;
        for (int i = 0; i < m_RackItems.Count; i++)
        {
            if (m_RackItems[i].Id == itemNumber)
            {
                // The last match wins; returns null when no item has this number.
                result = m_RackItems[i];
            }
        }

        return result;
    }

    #endregion

    public void OnRackItemTouchBegan(RackItem item)
    {
        // Touching the selected item again does not cancel its own touch.
        if (m_CurrentlySelectedItem != null && m_CurrentlySelectedItem != item)
        {
            // Cancels the touch for all the other items.
            m_CurrentlySelectedItem.CancelTouch();
        }

        m_CurrentlySelectedItem = item;
    }

    public void OnRackItemTouchEnded(RackItem item)
    {
        // Cleared only by its own item, so a cancelled item ending its touch cannot drop a newer
        // selection.
        if (m_CurrentlySelectedItem == item)
        {
            m_CurrentlySelectedItem = null;
        }
    }

    /// <summary>
    /// Call this to play the vo switch to collection if it's not already active
    /// and can currently play.
    /// </summary>
    public void PlayGiftTappedVO()
    {
        // Plays at most once per GIFT_TAPPED_DELAY window; taps in between are ignored.
        if (m_CanPlayTappedVO)
        {
            m_CanPlayTappedVO = false; 
            VOController.Instance.PlayVO(VOData.COLLECTION_PAYOFF_INTRO_FTUX);
            m_GiftTappedVOTimer.Start(GIFT_TAPPED_DELAY);
        }
    }

    protected void SetCanPlayTappedVO()
    {
        m_CanPlayTappedVO = true;
    }

    public virtual void RackItemRemoved(int itemNumber)
    {

    }

    [ContextMenu("Find Anchors In All Racks")]
    private void ContextFindAnchorsInAllRacks()
    {
        foreach (RackItem rackItem in m_RackItems)
        {
            rackItem.ContextFindAnchors();
        }
    }
}
