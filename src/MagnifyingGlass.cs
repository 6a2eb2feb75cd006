using System.Collections;

using UnityEngine;

/// <summary>
/// Subject for a magnifying glass tool in the scene. Contains all the magnifying glass behaviour for changing
/// the camera's orthographic size, detecting touches, updating items in the detection radius and moving the magnifying glass
/// graphic on the screen.
/// </summary>
public class MagnifyingGlass : Subject, ITouchable 
{
    #region Constants
    // Default detection radius and magnifying glass size
    private const float DEFAULT_DETECTION_RADIUS        = 25f;
    /// <summary>
    /// The lens radius used by SearchCountItem.IsInMagnifyingGlass; the detection radius above is
    /// the one used for finding.
    /// </summary>
    private const float DEFAULT_MAGNIFYING_GLASS_RADIUS = 50f;
    private const float SNAP_TIME                       = 0.5f;
    private const float SNAP_TIMER_START_TIME           = 2f;

    public const string HINT_ID = "MagnifyingGlass";
    #endregion

    #region Exposed to Inspector

    [SerializeField] protected Camera m_RenderCamera;
    [SerializeField] protected Transform m_TextureContainer;
    [SerializeField] protected Transform m_HandleAnchor;

    // The config key for the scale of the crosshair texture camera
    [SerializeField] protected string m_CameraMagnifiedScaleConfigKey;

    // The scale factor of the texture camera when magnified
    [SerializeField] protected float m_CameraMagnifiedScale;

    // The delay before the crosshair animation is shown to the user
    [SerializeField] protected float m_MagnifyingDelay;

    // The duration of time that the user has to have touched the screen
    // before the magnifying glass follows the touch.
    [SerializeField] protected float m_DragMinDuration;

    // The duration of the a magnifying scale transition
    [SerializeField] protected float m_ToolScaleDuration;

    // The config key for the magnifying tool
    [SerializeField] protected string m_ToolMagnifiedScaleConfigKey;

    // The default magnifying tool scale
    [SerializeField] protected float m_ToolMagnifiedScale;

    [SerializeField] private AudioClip m_TouchEndedSFX;
    [SerializeField] private AudioClip m_TouchStartedSFX;

    #endregion

    #region Members
    /// <summary>
    /// The object that helps communicate a touch started event to the observer
    /// </summary>
    protected TouchableComponent m_TouchableComponent;

    [SerializeField] protected float m_DetectionRadius      = DEFAULT_DETECTION_RADIUS;
    [SerializeField] protected float m_MagnifyingGlassSize  = DEFAULT_MAGNIFYING_GLASS_RADIUS;

    // The amount of time that the user has been touching the screen for
    protected float m_TouchDuration                         = 0f;

    protected bool m_UserIsTouchingTheScreen                = false;

    // The current position of the user's touch
    protected Vector2 m_CurrentTouchPoint;

    // These are flags determining if the magnifying glass is active and can find items
    protected bool m_IsActive                               = false;

    // Timer to delay the magnifying start
    protected float m_HoveringTimer                         = 0f;

    // The initial orthographic size of the camera
    protected float m_InitialOrthographicSize               = 0f;

    // Timer to determine when the magnifying glass can start being used 
    // after a snap is requested
    protected Timer m_SnapTimer                             = new Timer( 0f );

    // Dimensions of the initial screen
    protected Vector2 m_HalfScreenSize                      = Vector2.zero;
    #endregion

    #region Properties
    /// <summary>
    /// The world center position of the magnifying glass' lens.
    /// </summary>
    /// <value>The center position.</value>
    public Vector2 CenterPosition
    {
        get
        {
            return new Vector2( m_TextureContainer.transform.position.x, m_TextureContainer.transform.position.y );
        }
    }

    public float MagnifyingDelay
    {
        get { return m_MagnifyingDelay; }
    }

    /// <summary>
    /// The initial anchor point when state of the scene starts.
    /// </summary>
    /// <value>The initial position.</value>
    public Vector2 InitialAnchor { get; set; }

    /// <summary>
    /// The detection radius for the magnifying glass
    /// </summary>
    /// <value>The size of the detection radius.</value>
    public float DetectionRadius
    {
        get { return m_DetectionRadius; }
    }

    /// <summary>
    /// Size of the magnifying glass' lens.
    /// </summary>
    /// <value>The size of the magnifying glass.</value>
    public float MagnifyingGlassSize
    {
        get { return m_MagnifyingGlassSize; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
    public bool IsActive
    {
        get { return m_IsActive; }
    }
    #endregion 

    // Use this for initialization
    protected virtual void Start() 
    {
        // The snap timer re-enables the glass when it finishes, so SnapToPosition only has to
        // clear m_IsActive.
        m_SnapTimer.m_OnDone = SetMagnifyingGlassActive;

        // Set up the touchable component
        m_TouchableComponent = new TouchableComponent(this, true);
        m_TouchableComponent.RegisterTouchComponent(TouchHandler.Priority.Lowest);
        // With swallowing off, this handler does not consume the touch it receives.
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = false;

        // The config values override the inspector values, which are passed in as the fallbacks.
        m_ToolMagnifiedScale = ConfigurationManager.Instance.GetFloatValue( m_ToolMagnifiedScaleConfigKey, m_ToolMagnifiedScale );
        m_CameraMagnifiedScale = ConfigurationManager.Instance.GetFloatValue( m_CameraMagnifiedScaleConfigKey, m_CameraMagnifiedScale );

        // This must be read before SetCameraScaleFactor, because that method derives the size from
        // it and would otherwise compound.
        m_InitialOrthographicSize = m_RenderCamera.orthographicSize;
        SetCameraScaleFactor( 1f );

        // These are the screen half extents in world units at the base orthographic size. For
        // example, base 5 and aspect 1.6 give (8, 5). MoveTo uses them for clamping and for the
        // edge offset reduction.
        float standardOrthoSize = ZoomManager.BASE_ORTHOGRAPHIC_SIZE;
        m_HalfScreenSize = new Vector2( standardOrthoSize * CameraManager.Instance.MainCamera.aspect, standardOrthoSize );
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if ( m_TouchableComponent != null )
        {
            m_TouchableComponent.UnregisterTouchComponent();
        }

        // This stops the pulse hint if it is still running when the glass is destroyed.
        SingletonComponent<HintManager>.Instance.StopHint( HINT_ID );
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // While paused, nothing advances, including the snap timer, so a pending snap stays
        // pending.
        if ( PauseManager.Instance.IsPaused )
        {
            return;
        }

        if ( m_UserIsTouchingTheScreen )
        {
            m_TouchDuration += Time.deltaTime;

            // The glass stays put until the touch has lasted m_DragMinDuration. After that it
            // follows with the handle anchor offset applied.
            if ( m_TouchDuration > m_DragMinDuration )
            {
                // Move the magnifying glass crosshair graphic to the user's touch point
                MoveTo( m_CurrentTouchPoint );
            }
        }
        else if ( m_IsActive )
        {
            // Simple up-and-down hovering animation
            m_HoveringTimer += Time.deltaTime;

            // The timer wraps at one sine period so it stays small. The sine value is the same
            // across the wrap.
            if ( m_HoveringTimer >= 2 * Mathf.PI )
            {
                m_HoveringTimer = 0f;
            }

            // Each frame shifts y by 0.2 * sin(timer). The step is at most 0.2 units and changes
            // sign every half period.
            m_TextureContainer.position = new Vector3( m_TextureContainer.position.x,
                                                       m_TextureContainer.position.y + 0.2f * Mathf.Sin( m_HoveringTimer ),
                                                       m_TextureContainer.position.z );
        }

        // Update the snap timer to see if we can start looking for items
        if ( m_SnapTimer != null )
        {
            m_SnapTimer.Update();
        }
    }

    #region Touch Methods
    /// <summary>
    /// Called when the user touches the screen. 
    /// Moves the magnifying glass graphic to the user's touch point and notifies the observing items that
    /// the glass has been selected.
    /// </summary>
    /// <param name="evt">The Touch event.</param>
    public virtual bool OnTouchBegan( TouchEvent evt )
    {
        // Touches are refused while inactive, which covers before PostInit and during a snap.
        // Returning false reports the touch as unhandled.
        if ( m_IsActive )
        {
            StopHint();
            ScaleTo( m_ToolMagnifiedScale, m_ToolScaleDuration );
            m_UserIsTouchingTheScreen = true;
            m_TouchDuration = 0f;
            // The Vector3 result is narrowed to Vector2, so the z of the world point is dropped.
            m_CurrentTouchPoint = CameraManager.Instance.MainCamera.ScreenToWorldPoint( new Vector3( evt.position.x, evt.position.y, 0 ) );

            NotifyObservers( TouchableComponent.TouchableComponentState.TouchBegan );

            AudioManager.Instance.PlaySFX( m_TouchStartedSFX );

            return true;
        }

        return false;
    }

    /// <summary>
    /// Called when the user moves their touch on the screen.
    /// Moves the magnifying glass graphic to the user's touch point and notifies the observing item.
    /// </summary>
    /// <param name="evt">The touch event.</param>
    public virtual void OnTouchMoved( TouchEvent evt )
    {
        if ( m_IsActive )
        {
            StopHint();
            m_CurrentTouchPoint = CameraManager.Instance.MainCamera.ScreenToWorldPoint( new Vector3( evt.position.x, evt.position.y, 0 ) );

            NotifyObservers( TouchableComponent.TouchableComponentState.TouchMoved );
        }
    }

    /// <summary>
    /// Called when the user ends their touch on the screen.
    /// Keeps the magnifying glass at its current position, scales it back down
    /// and notifies the observing items.
    /// </summary>
    /// <param name="evt">The touch event.</param>
    public virtual void OnTouchEnded( TouchEvent evt )
    {
        // Unlike the began and moved handlers, this runs even when inactive, so the drag state is
        // always cleared.
        m_UserIsTouchingTheScreen = false;
        m_TouchDuration = 0f;
        // The current lens centre becomes the new rest anchor, so the glass stays where the touch
        // left it.
        InitialAnchor = CenterPosition;
        // The handle anchor is ignored because CenterPosition is already the lens position.
        MoveTo( InitialAnchor, true, m_ToolScaleDuration );
        ScaleTo( 1f, m_ToolScaleDuration );

        AudioManager.Instance.PlaySFX( m_TouchEndedSFX );

        NotifyObservers( TouchableComponent.TouchableComponentState.TouchEnded );
    }
    #endregion

    #region Public Methods

    // Used instantiating the magnifying glass from the editor
    public void PreInit()
    {
        Init();
    }

    /// <summary>
    /// Moves the magnifying glass to the given position. Does not allow the user to find items
    /// until the snap timer is done.
    /// </summary>
    /// <param name="position">The position to move to.</param>
    public void SnapToPosition( Vector2 position )
    {
        // Set this inactive so that no sounds are made for finding items.
        // SetMagnifyingGlassActive will be called when the snap timer is done.
        m_IsActive = false;
        // The glass stays inactive for 2 s while the move takes 0.5 s, so it settles before items
        // can be found.
        m_SnapTimer.Start( SNAP_TIMER_START_TIME );

        MoveTo( position, true, SNAP_TIME );
    }

    public virtual void PlayHint()
    {
        SingletonComponent<HintManager>.Instance.StartPulseHint( m_TextureContainer.gameObject, 0f, HINT_ID );
    }

    public virtual void StopHint()
    {
        SingletonComponent<HintManager>.Instance.StopHint( HINT_ID );
    }

    public void SetMagnifyingGlassActive()
    {
        m_IsActive = true;
    }

    public void SetMagnifyingGlassInactive()
    {
        m_IsActive = false;
    }
    #endregion

    #region Private Methods

    protected void Init()
    {
        // iTween invokes "PostInit" by name on this game object, so renaming PostInit would leave
        // the glass inactive.
        MoveTo( InitialAnchor, true, m_ToolScaleDuration, "PostInit" );
    }

    /// <summary>
    /// Callback that is sent when the Init method is complete. Activates the magnifying glass.
    /// </summary>
    protected void PostInit()
    {
        m_IsActive = true;
    }

    protected virtual void SetCameraScaleFactor( float targetCameraMagnifiedScale )
    {
        // Dividing by the factor narrows the view. For example, initial 5, factor 2 and lossy x
        // scale 1 give 2.5, twice the magnification. A factor of 0 divides by zero.
        m_RenderCamera.orthographicSize = ( m_InitialOrthographicSize / targetCameraMagnifiedScale ) * m_RenderCamera.transform.lossyScale.x;
    }

    /// <summary>
    /// Moves the magnifying glass graphic to a given position.
    /// </summary>
    /// <param name="position">Position to move the graphic to.</param>
    /// <param name="ignoreHandleAnchor">Whether or not to adjust the position by the graphic's handle anchor.</param>
    /// <param name="time">Duration of the move.</param>
    /// <param name="onComplete">Animation callback function.</param>
    protected virtual void MoveTo( Vector2 position, bool ignoreHandleAnchor = false, float time = 0f, string onComplete = "" )
    {
        float expectedPositionX = position.x;
        float expectedPositionY = position.y;

        if ( !ignoreHandleAnchor )
        {
            // Do not take into account the handle anchor if the position is at the edge of the screen.
            // Move the glass if the user is touching at the edge of the screen
            float xOffsetReduction = 1f;
            float yOffsetReduction = 1f;

            // Only the right and bottom edges reduce the handle offset. It falls linearly from
            // full at a quarter screen to zero at the edge. For example, half width 8 and x 6 give
            // 1 - (6 - 4) / 4 = 0.5. Beyond the edge the factor turns negative.
            if ( expectedPositionX > m_HalfScreenSize.x / 2f )
            {
                xOffsetReduction = 1f - ( ( Mathf.Abs( expectedPositionX ) - ( m_HalfScreenSize.x / 2f ) ) / ( m_HalfScreenSize.x / 2f ) );
            }

            if ( expectedPositionY < -m_HalfScreenSize.y / 2f )
            {
                yOffsetReduction = 1f - ( ( Mathf.Abs( expectedPositionY ) - ( m_HalfScreenSize.y / 2f ) ) / ( m_HalfScreenSize.y / 2f ) );
            }

            // The handle offset is multiplied by the magnified tool scale to match the enlarged
            // graphic during a drag.
            expectedPositionX -= ( m_HandleAnchor.localPosition.x * m_ToolMagnifiedScale * xOffsetReduction );
            expectedPositionY -= ( m_HandleAnchor.localPosition.y * m_ToolMagnifiedScale * yOffsetReduction );
        }

        // Clamp the position of the texture onto the screen
        expectedPositionX = Mathf.Clamp( expectedPositionX, -m_HalfScreenSize.x, m_HalfScreenSize.x );
        // This keeps the lens centre within the screen extents computed in Start.
        expectedPositionY = Mathf.Clamp( expectedPositionY, -m_HalfScreenSize.y, m_HalfScreenSize.y );

        Vector3 expectedPosition = new Vector3( expectedPositionX, expectedPositionY, m_TextureContainer.position.z );

        if ( time > 0 )
        {
            Hashtable ht = new Hashtable();
            ht[ "position" ] = expectedPosition;
            ht[ "time" ] = time;
            // The completion callback is set only when a name is given; the empty default means
            // none.
            if ( onComplete != string.Empty )
            {
                ht[ "oncompletetarget" ] = gameObject;
                ht[ "oncomplete" ] = onComplete;
            }

            iTween.MoveTo( m_TextureContainer.gameObject, ht );
        }
        else
        {
            m_TextureContainer.position = expectedPosition;
        }
    }

    /// <summary>
    /// Scales the magnifying tool to a given value.
    /// </summary>
    /// <param name="scale">Scale to set the magnifier to.</param>
    /// <param name="time">Duration of the scale animation.</param>
    protected virtual void ScaleTo( float scale, float time = 0f )
    {
        // Scales are limited to the range 0 to 2.
        float targetScale = Mathf.Clamp( scale, 0f, 2f );

        if ( time > 0 )
        {
            // iTween.Stop halts every tween on the container, not only an earlier scale tween.
            iTween.Stop( m_TextureContainer.gameObject );
            // The direction picks the per-step callback. Scaling up applies the magnified camera
            // factor, while scaling down restores factor 1.
            if ( targetScale > m_TextureContainer.localScale.x )
            {
                // Scaling up
                iTween.ValueTo( m_TextureContainer.gameObject, iTween.Hash( "from", m_TextureContainer.localScale.x,
                                                                            "to", targetScale,
                                                                            "time", time,
                                                                            "onupdate", "OnScaleUpUpdate",
                                                                            "onupdatetarget", gameObject ) );
            }
            else
            {
                // Scaling down
                iTween.ValueTo( m_TextureContainer.gameObject, iTween.Hash( "from", m_TextureContainer.localScale.x,
                                                                            "to", targetScale,
                                                                            "time", time,
                                                                            "onupdate", "OnScaleDownUpdate",
                                                                            "onupdatetarget", gameObject ) );
            }
        }
        else
        {
            m_TextureContainer.transform.localScale = new Vector3( targetScale, targetScale, 1f );
            SetCameraScaleFactor( m_CameraMagnifiedScale );
        }
    }

    // Callback for the scale animation
    private void OnScaleUpUpdate( float value )
    {
        m_TextureContainer.transform.localScale = new Vector3( value, value, 1f );
        SetCameraScaleFactor( m_CameraMagnifiedScale );
    }

    private void OnScaleDownUpdate( float value )
    {
        m_TextureContainer.transform.localScale = new Vector3( value, value, 1f );
        SetCameraScaleFactor( 1f );
    }
    #endregion
}
