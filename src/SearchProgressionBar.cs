using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This is the controller for the Search Count mode progress bar.
/// </summary>
public class SearchProgressionBar : ProgressionBar
{
    #region Constants
    protected const float CHECKMARK_MOVE_TIME           = 1f;
    protected const float CHECKMARK_MOVE_DELAY          = 0.3f;
    #endregion

    #region Exposed to Inspector

    [SerializeField] protected GameObject m_ItemAnchors;
    [SerializeField] protected GameObject m_Items;
    [SerializeField] protected GameObject m_Checkmark;
    // Particle System played when an item is found.
    [SerializeField] protected StarAnimationParticleSystem m_Particles;
    #endregion

    #region Members

    // local Vector3 for the Checkmark animation
    protected readonly Vector3 OFFSET                   = new Vector3( 0f, 0f, -1f );

    // List of SearchCountItems that have been assigned to spawn on screen
    protected List<SearchCountItem> m_ItemsToFind       = new List<SearchCountItem>();

    // List of items that are currently in the search progress bar
    protected List<SearchBarItem> m_ProgressBarItems    = new List<SearchBarItem>();

    // List of Transforms for the anchors in the progress bar
    protected List<Transform> m_AnchorTransforms        = new List<Transform>();
    #endregion

    #region Properties

    /// <summary>
    /// List of items that need to be found on screen.
    /// </summary>
    /// <value>The items to find.</value>
    public List<SearchCountItem> ItemsToFind
    {
        get { return m_ItemsToFind; }
        set { m_ItemsToFind = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Overriden Init method, it will setup the progress bar items
    /// </summary>
    public override void Init()
    {
        // This returns before base.Init when nothing is listed yet, so ItemsToFind must be filled
        // by the spawner first.
        if ( m_ItemsToFind.Count == 0 )
        {
            return;
        }

        // Anchors and bar items are collected only once, so repeated Init calls do not add
        // duplicates.
        if ( !m_IsInitialized )
        {
            m_Checkmark.SetActive( false );

            // id counts only matched items, so bar slots fill in order with no gaps.
            int id = 0;
            // Get the anchors and load them in the member variable
            foreach ( Transform anchor in m_ItemAnchors.transform )
            {
                m_AnchorTransforms.Add( anchor );
            }

            // Find the individual items in the Items game object
            List<SearchBarItem> items = new List<SearchBarItem>( m_Items.GetComponentsInChildren<SearchBarItem>( true ) );
            // If an item matches the search named for a SearchCountItem spawned,
            // then that object will be added into the scene's progress bar
            foreach ( SearchCountItem item in m_ItemsToFind )
            {
                // Excluding bar items already added lets two targets with the same ID each take
                // their own bar item.
                SearchBarItem searchBarItem = items.Find( x => x.ItemID == item.ItemID && !m_ProgressBarItems.Contains( x ) );
                if ( searchBarItem != null )
                {
                    AddItemToProgressBar( searchBarItem, id );
                    id++;
                }
            }
        }

        base.Init();
    }

    /// <summary>
    /// Invoked when a search item is found on screen. 
    /// This function will find the progress bar item that has been matched and will play the 
    /// item found particle effect around it.
    /// </summary>
    /// <param name="item"></param>
    public void OnItemFound( SearchCountItem item )
    {
        foreach ( SearchBarItem barItem in m_ProgressBarItems )
        {
            if ( item.ItemID == barItem.ItemID )
            {
                // Every bar item with a matching ID plays the effect.
                PlayItemFoundEffects( barItem, item.transform.position );
            }
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Adds a progress bar item to the progress bar.
    /// </summary>
    /// <param name="item">The item to add.</param>
    /// <param name="anchor">The anchor on the progress bar the item will be added to</param>
    protected void AddItemToProgressBar( SearchBarItem item, int anchor )
    {
        // Items beyond the number of anchors are logged and left out of m_ProgressBarItems.
        if ( anchor >= m_AnchorTransforms.Count )
        {
            Debug.LogError( "There aren't enough anchors in the progress bar!" );
        }
        else
        {
            m_ProgressBarItems.Add( item );
            item.gameObject.SetActive( true );
            // Setting parent keeps the world position, so the old local position is restored under
            // the new anchor.
            Vector3 previousPosition = item.transform.localPosition;
            item.transform.parent = m_AnchorTransforms[ anchor ];
            item.transform.localPosition = previousPosition;
        }
    }

    /// <summary>
    /// Plays the item found effects: a checkmark is instantiated at the found position and moved to the
    /// progress bar item, playing the particle system when the move starts and when it completes.
    /// </summary>
    /// <param name="item">The item to play the effect on.</param>
    /// <param name="position">The position the item was found at.</param>
    protected void PlayItemFoundEffects( SearchBarItem item, Vector3 position )
    {
        // The template stays inactive from Init, so each clone is activated here.
        GameObject checkMarkObj = (GameObject)Object.Instantiate( m_Checkmark, position, Quaternion.identity );
        checkMarkObj.transform.parent = transform;
        checkMarkObj.SetActive( true );

        Hashtable tweenParams = new Hashtable();
        tweenParams.Add( "position", item.transform.position + OFFSET );
        tweenParams.Add( "time", CHECKMARK_MOVE_TIME );
        tweenParams.Add( "easetype", iTween.EaseType.easeInOutExpo );
        // The particles play at the found spot when the move starts after 0.3 s. They play again
        // at the bar item once the 1 s move ends.
        tweenParams.Add( "delay", CHECKMARK_MOVE_DELAY );
        tweenParams.Add( "oncompletetarget", gameObject );
        tweenParams.Add( "oncomplete", "PlayParticles" );
        // The completion particles use the bar item position without OFFSET.
        tweenParams.Add( "oncompleteparams", item.transform.position );
        tweenParams.Add( "onstarttarget", gameObject );
        tweenParams.Add( "onstart", "PlayParticles" );
        tweenParams.Add( "onstartparams", position + OFFSET );
        iTween.MoveTo( checkMarkObj, tweenParams );
    }

    protected void PlayParticles( Vector3 position )
    {
        m_Particles.transform.position = position;
        m_Particles.PlayParticleSystem();
    }
    #endregion
}
