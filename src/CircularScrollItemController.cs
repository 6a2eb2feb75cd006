using TelraTia.Extensions;
using UnityEngine;

/// <summary>
/// Custom scroll item controller for the circular shape UI that will scroll the item in a circular fashion.
/// </summary>
public class CircularScrollItemController : ScrollItemController
{
    #region Data Members

    /// <summary>The object that determines the center of circular scoll.</summary>
    public Transform                        m_PivotPoint;

    /// <summary>Determines if the item should be rotated to be perpendicular to the center circle. </summary>
    public bool                             m_RotateItems;
    
    /// <summary>
    /// Determines the distance from one item to the other, where the angle of scroll would be 45 degree if the item is m_DistanceToAngleRatio away from the center item.
    /// </summary>
    public float                            m_DistanceToAngleRatio = 0.7f;

    [SerializeField] private bool           m_ShouldSnapToNextItem;

    [SerializeField] private float          m_DecelerationCoefficient = 1f;

    [SerializeField] private float          m_SnapToItemVelocityThreshold = 100f;
    #endregion

    #region Unity Methods
    /// <summary>
    /// Called when the scene this component is on is awakened.
    /// </summary>
    protected override void Awake()
    {
        // The custom behaviour is installed before base.Awake, so ScrollBehaviour is already the
        // custom type when base setup runs.
        InitCustomScrollBehaviour();

        base.Awake();
        // Items are placed on the circle at startup instead of waiting for the first Update.
        Reposition();
    }

    /// <summary>
    /// Called every frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // This runs after base.Update so the circle positions come from this frame's scrolled
        // container positions.
        Reposition();
    }

    /// <summary>
    /// Called on when the component is initialized via the inspector.
    /// </summary>
    protected void OnValidate()
    {
        // The cast yields null when the behaviour is not the custom type, and then the inspector
        // values are not pushed anywhere.
        ConfigureCustomScrollBehaviour(ScrollBehaviour as CustomScrollMomentumBehavior);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Reposition the object in a circular fashion
    /// </summary>
    public void Reposition()
    {
        // Determines the angle of distance between the center and item.
        float circularRadius = (m_PivotPoint.position - transform.position).magnitude;
        // This is the controller's coordinate along the scroll axis. A container at this
        // coordinate maps to angle 0.
        float circularCenter = (IsVertical ? transform.position.y : transform.position.x);
        Vector3 scrollDirection = transform.position - m_PivotPoint.position;
        // The sign picks which side of the pivot the arc lies on: the x side for vertical scrolls,
        // the y side for horizontal ones.
        float shortcutConstant = IsVertical ? (scrollDirection.x > 0 ? 1f : -1f) : (scrollDirection.y > 0 ? 1f : -1f);

        for (int i = 0; i < ItemContainers.Count; i++)
        {
            // Gets different data
            ItemContainer container = ItemContainers[i].GetComponent<ItemContainer>();
            // Containers without a data item or display object are skipped and keep their previous
            // position.
            if (container.ScrollDataItem != null && container.ScrollDataItem.m_ToBeDisplayed != null)
            {
                float coordinate = (IsVertical ? container.transform.position.y : container.transform.position.x);
                // The linear offset becomes an angle in radians. For example, 50 units off centre
                // with a ratio of 0.7 gives 35 degrees, about 0.611 rad.
                float diff = (coordinate - circularCenter) * m_DistanceToAngleRatio * Mathf.Deg2Rad;
                // The offset always has length circularRadius. At angle 0 it points along ±x
                // (vertical) or ±y (horizontal).
                Vector3 offsetFromCenter = (IsVertical ? new Vector3(Mathf.Cos(diff) * shortcutConstant, Mathf.Sin(diff), 0) : new Vector3(Mathf.Sin(diff), Mathf.Cos(diff) * shortcutConstant, 0)) * circularRadius;

                // Position object
                container.ScrollDataItem.m_ToBeDisplayed.transform.position = m_PivotPoint.position + offsetFromCenter;

                // Rotate object
                if (m_RotateItems)
                {
                    // Rotation is measured from the pivot-to-controller direction, so an item
                    // lying along that direction gets no rotation.
                    container.ScrollDataItem.m_ToBeDisplayed.transform.rotation = Quaternion.FromToRotation(scrollDirection, offsetFromCenter);
                }
            }
        }
    }

    /// <summary>
    /// Initialize the containers starting with a specified index of data.
    /// </summary>
    /// <param name="startItemIndex">The index of the scroll data item to start initializing the container's scroll data item with.</param>
    /// <param name="isSnapping">Determines if we are currently snapping items and call the item/container to go into snap mode rather than normal scrolling mode.</param>
    public override void InitContainers(int startItemIndex = 0, bool isSnapping = false)
    {
        base.InitContainers(startItemIndex, isSnapping);
        // Repositioning right after init keeps freshly assigned items from showing at their flat
        // positions for a frame.
        Reposition();
    }
    #endregion Public Methods

    #region Private Methods
    /// <summary>
    /// Configures the modified custom scroll behaviour.
    /// </summary>
    /// <param name="scrollBehaviour">The custom scroll behaviour to modify.</param>
    private void ConfigureCustomScrollBehaviour(CustomScrollMomentumBehavior scrollBehaviour)
    {
        // This is null when OnValidate finds no behaviour or one of another type.
        if (scrollBehaviour != null)
        {
            scrollBehaviour.Decceleration = m_DecelerationCoefficient;
            scrollBehaviour.ShouldSnapToNextItem = m_ShouldSnapToNextItem;
            scrollBehaviour.SnapToItemVelocityThreshold = m_SnapToItemVelocityThreshold;
        }
    }

    private void InitCustomScrollBehaviour()
    {
        // The exact type check also replaces subclasses of CustomScrollMomentumBehavior, not only
        // other behaviours.
        if (ScrollBehaviour == null || ScrollBehaviour.GetType() != typeof(CustomScrollMomentumBehavior))
        {
            CustomScrollMomentumBehavior scrollBehaviour = new CustomScrollMomentumBehavior(this);
            ConfigureCustomScrollBehaviour(scrollBehaviour);
            ScrollBehaviour = scrollBehaviour;
        }
    }
    #endregion Private Methods
}
