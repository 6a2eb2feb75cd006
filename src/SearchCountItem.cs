using System.Collections;

using UnityEngine;

/// <summary>
/// Class that acts as the controller for a search item in a search progress bar minigame/puzzle.
/// This class communicates via the observer pattern; defaulting to receiving messages from the 
/// magnifying glass as a subject that is acting outside of this context.
/// This class also extends the TouchableObject POD so that it will be touchable in its scene. This
/// is used when the scene has identified that the item can be found with touches instead of via the
/// subject approach.
/// </summary>
public class SearchCountItem : TouchableObject , IObserver 
{
    #region Constants
    // Local data flags
    public const string ITEM_FOUND                      = "ItemFound";

    // FoundAnimation Constants
    public const string ITEM_IDLE_ANIMATION_NAME        = " Idle";
    /// <summary>
    /// Clip names are the item ID followed by these suffixes, including the leading space. For
    /// example, ID "Cup" plays "Cup Found".
    /// </summary>
    public const string ITEM_FOUND_ANIMATION_NAME       = " Found";
    public const float ITEM_FOUND_Z_POSITION            = -20f;
    public const float ITEM_FOUND_SCALE_TIME            = 0.2f;
    public readonly Vector3 ITEM_FOUND_SCALE            = new Vector3( 1.5f, 1.5f, 1f );
    #endregion

    #region Exposed to Inspector
    [SerializeField] protected string m_ItemID;
    [SerializeField] protected bool m_CanBeFoundWithTouches;
    [SerializeField] protected AudioClip m_ItemFoundSFX;
    #endregion

    #region Members

    // The magnifying glass subject that will notify this item of possible interactions
    protected MagnifyingGlass m_MagnifyingGlass;

    // Timer that tracks the duration of time the user has been hovering over the item
    protected Timer m_TouchTimer                        = new Timer( 0f );

    // Timer that is used when the item is found and an animation has yet to be completed
    protected Timer m_AnimationTimer                    = new Timer( 0f );

    // Configuration delay the user needs to be hovering over an item before it is detected
    protected float m_FindDelay                         = 0f;

    // Flag determining if this item has been found
    protected bool m_IsFound                            = false;

    // Flag determining if this item should follow the found regime or not.
    // If set, the item will not give the found feedback.
    protected bool m_IsFake                             = false;

    // Animation component on this item
    protected Animation m_FoundAnimation                = null;

    // Material on this Item's sprite
    protected Material m_SpriteMaterial                 = null;

    // Starting local scale of this item
    protected Vector3 m_InitialLocalScale               = Vector3.zero;

    // Starting position of this item
    protected Vector3 m_InitialPosition                 = Vector3.zero;
    #endregion

    #region Properties
    public string ItemID
    {
        get { return m_ItemID; }
        set { m_ItemID = value; }
    }
    public bool IsFound
    {
        get { return m_IsFound; }
    }

    public bool IsFake
    {
        get { return m_IsFake; }
        set { m_IsFake = value; }
    }

    public MagnifyingGlass MagnifyingGlass
    {
        set
        {
            m_MagnifyingGlass = value;
            // Assigning also registers this item as an observer of the glass. A null value throws
            // here.
            m_MagnifyingGlass.RegisterObserver( this );
        }
    }

    protected bool IsInDetectionRadius
    {
        get
        {
            // Only the xy distance counts; z is ignored.
            float itemDistance = ( new Vector2( transform.position.x, transform.position.y ) - m_MagnifyingGlass.CenterPosition ).magnitude;
            // The comparison is inclusive, so an item exactly on the radius is detected.
            return itemDistance <= m_MagnifyingGlass.DetectionRadius;
        }
    }

    protected bool IsInMagnifyingGlass
    {
        get
        {
            float itemDistance = ( new Vector2( transform.position.x, transform.position.y ) - m_MagnifyingGlass.CenterPosition ).magnitude;
            return itemDistance <= m_MagnifyingGlass.MagnifyingGlassSize;
        }
    }

    public override bool IsActive
    {
        get { return m_IsActive; }
        set
        {
            m_IsActive = value;

            // Clearing m_OnDone drops the find callback added in Init. Setting IsActive back to
            // true does not restore it.
            if ( !value && m_TouchTimer != null )
            {
                m_TouchTimer.m_OnDone = null;
                m_TouchTimer.Stop();
            }
        }
    }

    public float FindDelay
    {
        set { m_FindDelay = value; }
    }

    public float Alpha
    {
        get { return m_SpriteMaterial.color.a; }
        // Setting alpha also resets the tint to white. m_SpriteMaterial exists only when a child
        // Animation was found.
        set { m_SpriteMaterial.color = new Color( 1f, 1f, 1f, value ); }
    }
    #endregion
    
	// Use this for initialization
    protected void Awake()
    {
        m_FoundAnimation = GetComponentInChildren<Animation>();

        InitMaterial();

        // Items start hidden, and the spawner activates the ones it picks. The initial transform
        // is recorded for ResetItem.
        gameObject.SetActive( false );

        m_InitialLocalScale = transform.localScale;
        m_InitialPosition = transform.position;
	}

    protected override void OnDestroy()
    {
        if( m_TouchTimer != null )
        {
            // The callback is unsubscribed before the timer reference is dropped.
            m_TouchTimer.m_OnDone -= OnItemFoundWithMagnifyingGlass;
            m_TouchTimer.Stop();
            m_TouchTimer = null;
        }
    }

	// Update is called once per frame
    protected virtual void Update()
    {
        if ( m_TouchTimer != null )
        {
            m_TouchTimer.Update();
        }

        if(m_AnimationTimer != null)
        {
            m_AnimationTimer.Update();
        }
	}

    #region Observer Implementation
    /// <summary>
    /// Method that is called when a message is sent to this object from the
    /// observed subject. Will check subject type and the corresponding message type and react accordingly.
    /// </summary>
    /// <param name="subject">The Subject this object is observing.</param>
    /// <param name="args">The data being sent from the Subject.</param>
    public virtual void OnNotify( ISubject subject, object args )
    {
        if ( subject is MagnifyingGlass )
        {
            // A null args would throw on Equals.
            if ( args.Equals( TouchableComponent.TouchableComponentState.TouchBegan ) )
            {
                // The user touched the screen, playing the magnifying glass animation
                OnMagnifyingGlassTouchBegan();
            }
            else if ( args.Equals( TouchableComponent.TouchableComponentState.TouchMoved ) )
            {
                // The user moved his touch on the screen
                OnMagnifyingGlassTouchMoved();
            }
            else if ( args.Equals( TouchableComponent.TouchableComponentState.TouchEnded ) )
            {
                // The user is no longer touching the screen
                OnMagnifyingGlassTouchEnded();
            }
            else if ( args.Equals( TouchableComponent.TouchableComponentState.TouchCancel ) )
            {
                // The touch was cancelled
                OnMagnifyingGlassTouchCancel();
            }
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Initializes this item.
    /// </summary>
    public virtual void Init()
    {
        if ( m_FoundAnimation != null )
        {
            m_FoundAnimation.Play( m_ItemID + ITEM_IDLE_ANIMATION_NAME );
        }

        // Items don't swallow touches
        m_SwallowTouches = false;

        m_TouchTimer.IsHandlingPauseManager = true;
        // Each Init call adds another subscription, so the find callback fires once per call made.
        m_TouchTimer.m_OnDone += OnItemFoundWithMagnifyingGlass;
    }

    /// <summary>
    /// Method that handles the item being found. If this item is not a FAKE item, it will play
    /// the corresponding animation and feedback, and reset the item afterwards.
    /// The ITEM_FOUND message is only sent to the observers the first time the item is found.
    /// </summary>
    public virtual void OnItemFound( System.Action<SearchCountItem> onAnimationComplete = null, bool foundOnTap = true )
    {
        if ( !m_IsFake )
        {
            if ( onAnimationComplete != null )
            {
                // This assigns rather than adds, dropping earlier callbacks. The lambda clears the
                // field when it runs, so onAnimationComplete is called once.
                m_AnimationTimer.m_OnDone = () =>
                {
                    m_AnimationTimer.m_OnDone = null;
                    onAnimationComplete( this );
                };
            }
            // Removing before adding keeps a single ResetItem subscription across repeated finds.
            m_AnimationTimer.m_OnDone -= ResetItem;
            m_AnimationTimer.m_OnDone += ResetItem;

            StartFoundSequence();
            AudioManager.Instance.PlaySFX( m_ItemFoundSFX );
        }

        // ITEM_FOUND goes out only on the first find. Fake items skip the feedback but are still
        // marked found and still notify.
        if ( !m_IsFound )
        {
            m_IsFound = true;
            NotifyObservers( ITEM_FOUND );
        }
        m_IsFound = true;

    }

    public override bool OnTouchBegan( TouchEvent evt )
    {
        if ( m_CanBeFoundWithTouches )
        {
            OnItemFound();
        }

        // The base handler still receives the touch whether or not the item was found.
        return base.OnTouchBegan( evt );
    }

    public override void OnTouchMoved( TouchEvent evt )
    {
        // STUB
    }

    public override void OnTouchEnded( TouchEvent evt )
    {
        // STUB
    }
    #endregion

    #region Private Methods

    protected virtual void OnItemFoundWithMagnifyingGlass()
    {
        OnItemFound( null, false );
    }

    protected virtual void OnMagnifyingGlassTouchBegan()
    {
        // STUB
    }

    protected virtual void OnMagnifyingGlassTouchMoved()
    {
        if ( m_IsActive && IsInDetectionRadius )
        {
            // The timer starts only once, so further moves inside the radius do not restart the
            // find delay.
            if ( !m_IsFound && !m_TouchTimer.IsStarted )
            {
                m_TouchTimer.Start( m_FindDelay );
            }
        }
        else
        {
            // Leaving the radius or being inactive stops the timer, so the hover has to be
            // continuous for the whole delay.
            m_TouchTimer.Stop();
        }
    }

    protected virtual void OnMagnifyingGlassTouchEnded()
    {
        m_TouchTimer.Stop();
    }

    protected virtual void OnMagnifyingGlassTouchCancel()
    {
        // STUB
    }

    private void InitMaterial()
    {
        // Give this object its own copy of the material for the found animation
        if ( m_FoundAnimation != null )
        {
            Renderer[] renderers = m_FoundAnimation.GetComponentsInChildren<Renderer>();
            // All child renderers share one copy of the first renderer's material, so the original
            // shared material is untouched. At least one renderer is required.
            m_SpriteMaterial = new Material( renderers[ 0 ].material );
            foreach ( Renderer renderer in renderers )
            {
                renderer.material = m_SpriteMaterial;
            }
        }
    }

    private void StartFoundSequence()
    {
        // Scale to the fixed found scale, keeping the horizontal flip of the item,
        // then move the item to the found z-position
        Vector3 targetScale = new Vector3( Mathf.Sign( transform.localScale.x ) * ITEM_FOUND_SCALE.x,
                                            ITEM_FOUND_SCALE.y,
                                            ITEM_FOUND_SCALE.z );

        Hashtable ht = new Hashtable();
        ht.Add( "scale", targetScale );
        ht.Add( "time", ITEM_FOUND_SCALE_TIME );
        ht.Add( "oncompletetarget", gameObject );
        // iTween calls PlayFoundAnimation by name once the scale tween completes.
        ht.Add( "oncomplete", "PlayFoundAnimation" );
        iTween.ScaleTo( gameObject, ht );

        Vector3 foundPosition = new Vector3( transform.position.x, transform.position.y, ITEM_FOUND_Z_POSITION );
        transform.position = foundPosition;
    }

    private void PlayFoundAnimation()
    {
        // Without an Animation the timer never starts, so ResetItem and onAnimationComplete never
        // run. The timer length matches the clip length, so the reset follows the clip.
        if ( m_IsFound && m_FoundAnimation != null )
        {
            m_AnimationTimer.Start( m_FoundAnimation.GetClip( m_ItemID + ITEM_FOUND_ANIMATION_NAME ).length );
            m_FoundAnimation.Play( m_ItemID + ITEM_FOUND_ANIMATION_NAME );
        }
    }

    private void ResetItem()
    {
        // This function is called as a callback when a found animation is complete.
        // We should reset the values changed to their defaults.
        transform.position = m_InitialPosition;

        Hashtable ht = new Hashtable();
        ht.Add( "scale", m_InitialLocalScale );
        ht.Add( "time", ITEM_FOUND_SCALE_TIME );
        iTween.ScaleTo( gameObject, ht );
    }
    #endregion
}
