using UnityEngine;

/// <summary>
/// Handles the behaviors of the strings when tapped.
/// </summary>
public class StringAccessoriesBehavior : MonoBehaviour 
{
    #region Constants
    // Force magnitude to apply to the string to snap back.
    private const float SNAP_BACK_MAGNITUDE = 10f;
    #endregion

    // GameObject that will attach to the end of the string.
    // This object has a rigidbody so that it can swing around easily.
    public GameObject m_ObjectOnString;

    // The rigidbody of the parent hinge joint.
    public Rigidbody2D m_HingeRigidbody;

    // The spring joint that connects the weight to the hinge connecting the string to the side pannel.
    public SpringJoint2D m_SpringJoint;

    [SerializeField] protected LineRenderer m_LineRenderer;

    private AccessoryRackItem m_AccessoryRackItem;
    /// <summary>
    /// Bounce angle limits in degrees, applied around the y axis.
    /// </summary>
    private readonly Vector2 ANGLE_FORCE_RANGE = new Vector2(-10.0f, 10.0f);
    [SerializeField]
    protected Vector2 m_force = GameConstants.DRESS_STRING_APPLY_FORCE;

    private void Awake()
    {
        m_HingeRigidbody = GetComponent<Rigidbody2D>();
        m_AccessoryRackItem = m_ObjectOnString.GetComponent<AccessoryRackItem>();
    }

    private void Update ()
    {
        // The end of the string line renderer will be at the end point of this hinge.
        Vector3 endPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        // Index 1 is the line's far end; the renderer needs at least two positions.
        m_LineRenderer.SetPosition(1, endPosition);

        if(m_ObjectOnString != null)
        {
            // If it's an accessory, need to make sure it's the accessory isn't snapped to the dress.
            if(m_AccessoryRackItem != null)
            {
                // A snapped accessory is left where it is rather than following the string.
                if(!m_AccessoryRackItem.ItemHasSnapped)
                {
                    UpdateObjectPosition(endPosition);
                }
            }
            // If it's a jewellery, only need to move the transform of the jewellery.
            else
            {
                UpdateObjectPosition(endPosition);
            }
        }
	}

    // Applies a given force to the hinge this component is on.
    public void ApplyForceToString(Vector2 force)
    {
        // Force to rotate the hinge.
        m_HingeRigidbody.AddForce(force, ForceMode2D.Impulse);
    }

    // Snaps the string back with a constant force.
    public void SnapStringBack(Vector3 dragPosition)
    {
        // Calculates the direction from the end of line renderer to the target position.
        Vector2 dirToTargetWorld = m_LineRenderer.transform.position - dragPosition;
        dirToTargetWorld.Normalize();

        ApplyForceToString(dirToTargetWorld * SNAP_BACK_MAGNITUDE);
    }

    // Applies a bounce to the accessory with a magnitude specified with a randomized angle.
    public void ApplyBounce()
    {
        // Calculate randomized angle.
        float randAngle = Mathf.Tan(Mathf.Deg2Rad *
            UnityEngine.Random.Range(ANGLE_FORCE_RANGE.x, ANGLE_FORCE_RANGE.y))
            * m_force.y;
        // Overwrites the stored force, so the last random x persists between bounces.
        m_force.x = randAngle;
        ApplyForceToString(m_force);
    }

    private void UpdateObjectPosition(Vector3 position)
    {
        // Keeps the object's own depth; only x and y follow the string.
        position.z = m_ObjectOnString.transform.localPosition.z;
        m_ObjectOnString.transform.localPosition = position;
    }
}
