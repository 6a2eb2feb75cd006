using UnityEngine;
using System.Collections.Generic;

/*
 * This minigame is the first minigame used in the lesson about combining counting and comparing.
 * The key mechanic is that the player is asked to find some objects in a busy scene with many
 * similar/identical objects. To make it easier to find the right object, a magnifying glass
 * will follow the user's finger around the screen making it easier to see if they're touching
 * one of the objects that they are trying to find.
 */

public class SearchCountManager : SubjectObserver
{
    /// <summary>
    /// Invoked after each real item is counted. SearchCountView uses it to restart its hint timer.
    /// </summary>
    public delegate void OnItemFoundCallBack();

    public SearchCountManager.OnItemFoundCallBack m_OnItemFound;

    public const string HINT_ID = "SearchAndCount";
    private const float SNAP_TIME = 3f;

    [SerializeField][Header("Progress Bar")]
    protected SearchProgressionBar m_ProgressionBar;
    [SerializeField][Header("Magnifying Glass")]
    protected MagnifyingGlass m_MagnifyingGlass;
    [SerializeField]
    protected Transform m_MagnifyingGlassInitialAnchor;
    [SerializeField]
    protected SearchCountItemSpawner m_ItemSpawner;
    [SerializeField]
    protected string m_FindDelayConfigKey;

    [SerializeField][Header("Animations")]
    protected string m_CharacterGoodReactionAnimationName;
    [SerializeField]
    protected string m_CharacterBadReactionAnimationName;
    /// <summary>
    /// Counts only real items. Fake items never increment it.
    /// </summary>
    protected int m_NumberItemsFound;

    protected SearchCountView m_SearchCountView;

    [SerializeField][Header("Search Items")]
    protected List<string> m_ItemIDs = new List<string>();
    protected List<SearchCountItem> m_Items = new List<SearchCountItem>();
    /// <summary>
    /// Holds the real items not yet found. m_Items holds every spawned item, fakes included.
    /// </summary>
    protected List<SearchCountItem> m_ItemsToFind = new List<SearchCountItem>();

    public int NumberItemsFound
    {
        get
        {
            return m_NumberItemsFound;
        }
    }

    protected override void OnDestroy()
    {
        // Unregisters from every spawned item, fake or real, matching the registration in
        // InitItemList.
        m_Items.ForEach(delegate(SearchCountItem item)
        {
            // undo item registration
            item.UnregisterObserver(this);
        });
        base.OnDestroy();
    }

    public virtual void Init()
    {
        // The view must sit on the same GameObject. OnItemFound uses it on every tap.
        m_SearchCountView = gameObject.GetComponent<SearchCountView>();

        InitSpawner();
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);
        if (subject is SearchCountItem)
        {
            // Only ITEM_FOUND from an item is handled. args must not be null.
            if (args.Equals(SearchCountItem.ITEM_FOUND))
            {
                OnItemFound(subject as SearchCountItem);
            }
        }
    }

    public virtual void ShowUI()
    {
        InitMagnifyingGlass();
    }

    public void ShowItemNotFoundHint()
    {
        if(m_ItemsToFind.Count > 0)
        {
            // The int Range excludes the upper bound, so the index is always within the list.
            int randomElementIndex = UnityEngine.Random.Range(0, m_ItemsToFind.Count);
            // Pulses one random unfound item. With none left, no hint is shown.
            HintManager.Instance.StartPulseHint(m_ItemsToFind[randomElementIndex].gameObject, 0f, HINT_ID);
        }
    }

    public void PlayMagnifyingGlassHint()
    {
        m_MagnifyingGlass.PlayHint();
    }
    
    protected virtual void InitSpawner()
    {
        InitItemList(m_ItemSpawner.InitSpawner());
    }

    protected virtual void OnItemFound(SearchCountItem item = null)
    {
        // Any tap on an item, real or fake, restarts the inactivity timers.
        m_SearchCountView.RestartInactivityTimers(false);
        if (!item.IsFake)
        {
            IncrementItemsFound();
            HintManager.Instance.StopHint(HINT_ID);
            // Snaps the glass onto the item before the found animation. That animation's
            // completion advances the progress bar.
            m_MagnifyingGlass.SnapToPosition(item.transform.position);
            item.OnItemFound(OnFoundAnimationComplete, true);
            if (m_OnItemFound != null)
            {
                // allow sample code to set OnItemFound callback
                m_OnItemFound();
            }
            // Removed so later hints never point at an item already found.
            m_ItemsToFind.Remove(item);
            DressUpFlowManager.Instance.PuppetAnimationPlayer.PlayAnimation(m_CharacterGoodReactionAnimationName, WrapMode.Once, true);
            PlayObjectFoundVO();
        }
        else
        {
            DressUpFlowManager.Instance.PuppetAnimationPlayer.PlayAnimation(m_CharacterBadReactionAnimationName, WrapMode.Once, true);
        }

        // Checked after every tap, fakes included. Completion uses the spawner's count, not the
        // size of m_ItemsToFind.
        if (m_NumberItemsFound >= m_ItemSpawner.NumberItemsToFind)
        {
            OnAllItemsFound();
        }
    }

    protected virtual void IncrementItemsFound()
    {
        m_NumberItemsFound++;
    }

    protected virtual void OnAllItemsFound()
    {
        m_MagnifyingGlass.SetMagnifyingGlassInactive();
        m_SearchCountView.MinigameCompleted();
    }

    // initialize the SearchCountItems that are attached to the container objects in
    // each SCBox
    protected virtual void InitItemList(List<SearchCountItem> spawnedItems)
    {
        foreach (SearchCountItem item in spawnedItems)
        {
            // Every spawned item is observed, but only real items go into m_ItemsToFind.
            item.RegisterObserver(this);
            if (!item.IsFake)
            {
                m_ItemsToFind.Add(item);
            }
            m_Items.Add(item);
        }
        m_Items.ForEach(delegate(SearchCountItem item)
        {
            // initialize the magnifying glass reference in each
            // SearchCountItem, because it needs to be able to do some
            // calculations relating the item's position to the glass's
            // position.
            item.MagnifyingGlass = this.m_MagnifyingGlass;
        });
        m_Items.ForEach(delegate(SearchCountItem item)
        {
            // Every item gets the same find delay, read from config with a default of 0.25.
            item.FindDelay = ConfigurationManager.Instance.GetFloatValue(m_FindDelayConfigKey, 0.25f);
        });
    }

    // magnifying glass initialization
    protected virtual void InitMagnifyingGlass()
    {
        if (m_MagnifyingGlass != null)
        {
            // InitialAnchor must be set before PreInit. m_MagnifyingGlassInitialAnchor is required
            // whenever a glass is assigned.
            m_MagnifyingGlass.InitialAnchor = m_MagnifyingGlassInitialAnchor.position;
            m_MagnifyingGlass.PreInit();
        }
    }

    private void OnFoundAnimationComplete(SearchCountItem item)
    {
        // The progress bar advances only once the item's found animation completes.
        m_ProgressionBar.OnItemFound(item);
    }

    protected void PlayObjectFoundVO()
    {
        m_SearchCountView.PlayMotivationVOs();
    }
}
