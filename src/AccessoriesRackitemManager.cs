/*
 * Tracks which accessory rack items are placed, keyed by every grouping ID each one occupies, so
 * that a newly placed accessory displaces any earlier one sharing an ID. Placing hides the new
 * item on the rack. Every earlier item it overlaps loses all of its keys and is shown again with a
 * bounce, and then the new item is mapped under all its IDs. Removing an item number shows that
 * item on the rack again and frees its keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoriesRackitemManager : RackItemManager 
{
    /// <summary>
    /// Maps a grouping ID to the placed item holding it. An item with several IDs appears under
    /// several keys, so removing it must clear every one of them.
    /// </summary>
    private Dictionary<int ,AccessoryRackItem> m_PlaceRackItems = new Dictionary<int,AccessoryRackItem>();
    [SerializeField]
    protected StringAccessoriesBehavior[] m_Strings;

    private readonly Vector2 STRING_DEFAULT_FORCE = new Vector2(0,-2000f);
    private const float GRAVITY_SCALE = 35.0f;

    AccessoryRackItem m_PreviousSelectedRackItem;

    public void ShowStringsItems()
    {
        // Each string gets the larger gravity scale and the same downward push of (0, -2000).
        foreach (StringAccessoriesBehavior stringBehavior in m_Strings)
        {
            stringBehavior.m_HingeRigidbody.gravityScale = GRAVITY_SCALE;
            stringBehavior.ApplyForceToString(STRING_DEFAULT_FORCE);
        }
    }

    public override void OnRackItemPlaced (RackItem itemPlaced)
    {
        AudioManager.Instance.PlaySFX(m_RackItemTappedSFX);

        AccessoryRackItem item = itemPlaced as AccessoryRackItem;

        if(item != null)
        {
            int[] groupingIDs = item.GroupingIDs;
            
            if(m_PlaceRackItems!= null && m_PlaceRackItems.Count > 0)
            {
                List<AccessoryRackItem> itemsToActivate = null;

                for(int i = 0; i < groupingIDs.Length ;i++)
                {
                    if(m_PlaceRackItems.ContainsKey(groupingIDs[i]))
                    {
                        if(itemsToActivate == null)//lazy instantiation
                        {
                            itemsToActivate = new List<AccessoryRackItem>();
                        }

                        // An item with several IDs can match more than once, and this check keeps
                        // it from being reactivated twice. Example: old item A holds IDs {1,2} and
                        // new item B has {2,3}. ID 2 matches, so A is collected and key 2 is
                        // removed, while key 1 still maps A.
                        if(!itemsToActivate.Contains(m_PlaceRackItems[ groupingIDs[i] ]))
                        {
                            itemsToActivate.Add( m_PlaceRackItems[ groupingIDs[i] ] );
                        }

                        m_PlaceRackItems.Remove(groupingIDs[i]);
                    }
                }

                if(itemsToActivate != null && itemsToActivate.Count > 0)
                {
                    for(int i = 0; i < itemsToActivate.Count;i++)
                    {
                        // Keys of a displaced item that the new item does not share are still
                        // mapped (key 1 in the example above). They are removed here so the item
                        // no longer counts as placed.
                        if(m_PlaceRackItems.ContainsValue(itemsToActivate[i]))
                        {
                            List<int> keys = new List<int>();

                            foreach(KeyValuePair<int , AccessoryRackItem> pair in m_PlaceRackItems)
                            {
                                if(pair.Value == itemsToActivate[i])
                                {
                                    keys.Add(pair.Key);
                                }
                            }

                            for(int j = 0; j < keys.Count; j++)
                            {
                                m_PlaceRackItems.Remove(keys[j]);
                            }
                        }

                        itemsToActivate[i].gameObject.SetActive(true);
                        itemsToActivate[i].m_StringAccessoryBehavior.ApplyBounce();
                    }
                }
            }

            // The placed item is hidden on the rack while worn. Dictionary.Add would throw on an
            // ID already present, and the loop above has removed every such ID.
            item.gameObject.SetActive(false);

            for (int i = 0; i < groupingIDs.Length; i++)
            {
                m_PlaceRackItems.Add(groupingIDs[i],item);
            }
        }
    }

    public override void RackItemRemoved (int itemNumber)
    {
        base.RackItemRemoved(itemNumber);

        // Runs after the base removal. The item for this number is shown on the rack again and all
        // keys that map it are dropped, freeing its grouping IDs.
        AccessoryRackItem item = GetRackItemForItemNumber(itemNumber) as AccessoryRackItem;
        
        if( item != null && m_PlaceRackItems.ContainsValue(item))
        {
            List<int> keys = new List<int>();
            
            foreach(KeyValuePair<int , AccessoryRackItem> pair in m_PlaceRackItems)
            {
                if(pair.Value == item)
                {
                    keys.Add(pair.Key);
                    pair.Value.gameObject.SetActive(true);
                }
            }

            // Keys are gathered first and removed afterwards because a Dictionary cannot be
            // changed while it is being enumerated.
            for (int j = 0 ; j < keys.Count ; j++)
            {
                m_PlaceRackItems.Remove(keys[j]);
            }
        }
    }
}
