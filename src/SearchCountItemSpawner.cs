using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that represents an anchor for SearchCountItem instances in the scene.
/// This class will search for the next SearchCountItem that has not been spawned, instance it into the scene in its transform's
/// position and pass the instancing back to the manager.
/// </summary>
public class SearchCountItemSpawner : MonoBehaviour 
{
    #region Exposed to Inspector
    [SerializeField] protected SearchCountView m_SearchCountView;
    // The number of items to find and fake items that this spawner makes
    [SerializeField] protected int m_NumberItemsToFind      = 1;
    [SerializeField] protected int m_NumberFakeItems        = 1;
    [SerializeField] protected SearchProgressionBar m_ProgressBar;
    #endregion

    #region Members
    /// <summary>
    /// This is filled from the direct children in InitSpawner; each call appends them again.
    /// </summary>
    protected List<GameObject> m_ItemAnchors                = new List<GameObject>();

    // List of items that the spawner has spawned
    protected List<SearchCountItem> m_SpawnedItems          = new List<SearchCountItem>();
    #endregion

    #region Properties

    /// <summary>
    /// The Number of items that need to be found in the game.
    /// </summary>
    public int NumberItemsToFind
    {
        get { return m_NumberItemsToFind; }
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Initializes the spawner.
    /// Fills the list of anchors and starts spawning items.
    /// </summary>
    public List<SearchCountItem> InitSpawner()
    {
        foreach ( Transform child in transform )
        {
            m_ItemAnchors.Add( child.gameObject );
        }

        return SpawnItems();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Method that returns a random item in the spawner's available items.
    /// The list of items this spawner has available has a check to see if the item already exists in the scene.
    /// This method will also help assign the items in the m_SpawnedItems list at the same time so we can check
    /// if items have been repeated.
    /// </summary>
    /// <returns>The random item.</returns>
    /// <param name="anchor">Anchor transform inside the scene that the item will be instantiated at.</param>
    /// <param name="isfake">Whether the item is a fake item.</param>
    protected virtual SearchCountItem GetRandomItem( Transform anchor, bool isfake )
    {
        if ( anchor == null )
            return null;

        List<string> itemNames = new List<string>();
        // IDs already spawned are excluded, so no ID appears twice, fakes included.
        foreach ( SearchCountItem item in m_SpawnedItems )
        {
            itemNames.Add( item.ItemID );
        }

        List<SearchCountItem> availItems = new List<SearchCountItem>();

        foreach ( Transform child in anchor )
        {
            // Every child of an anchor needs a SearchCountItem, otherwise this throws.
            if ( !itemNames.Contains( child.GetComponent<SearchCountItem>().ItemID ) )
            {
                availItems.Add( child.GetComponent<SearchCountItem>() );
            }
        }

        if ( availItems.Count > 0 )
        {
            var item = availItems[ Random.Range( 0, availItems.Count ) ];
            item.gameObject.SetActive( true );

            item.IsFake = isfake;
            item.Init();
            m_SpawnedItems.Add( item );

            // Marking the anchor as taken keeps GetRandomAnchor from returning it again.
            anchor.GetComponent<ItemAnchor>().AssignedItem = item;
            return item;
        }
        else
        {
            Debug.LogError( "NO ITEMS AVAILABLE FOR THIS ANCHOR" );
            return null;
        }
    }

    protected virtual Transform GetRandomAnchor()
    {
        var anchorList = new List<Transform>();
        for ( int i = 0; i < m_ItemAnchors.Count; i++ )
        {
            ItemAnchor anchor = m_ItemAnchors[ i ].GetComponent<ItemAnchor>();
            if ( anchor != null )
            {
                // When every anchor is taken this returns null, and GetRandomItem then returns
                // null without spawning.
                if ( anchor.AssignedItem == null )
                {
                    anchorList.Add( m_ItemAnchors[ i ].transform );
                }
            }
        }

        if ( anchorList.Count > 0 )
        {
            Transform anchor = anchorList[ Random.Range( 0, anchorList.Count ) ];
            anchor.gameObject.SetActive( true );
            return anchor;
        }

        return null;
    }

    /// <summary>
    /// Spawns the target and fake items.
    /// </summary>
    protected List<SearchCountItem> SpawnItems()
    {
        m_SpawnedItems.Clear();
        // Targets are spawned before fakes, so they get first pick of anchors and IDs. Only
        // targets are added to the progress bar.
        for ( int i = 1; i <= m_NumberItemsToFind; i++ )
        {
            SearchCountItem item = GetRandomItem( GetRandomAnchor(), false );
            if ( m_ProgressBar != null && item != null )
            {
                m_ProgressBar.ItemsToFind.Add( item );
            }
        }

        for ( int i = 1; i <= m_NumberFakeItems; i++ )
        {
            GetRandomItem( GetRandomAnchor(), true );
        }

        // The returned list includes the fake items.
        return m_SpawnedItems;
    }
    #endregion
}
