// Stand-in for Unity's Collider2D: the base of the 2D colliders; world bounds and point tests that follow the
// transform's position, rotation and scale. Trigger messages are sent by Physics2D.Step.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset = Vector2.zero;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>The world-space box around the collider; empty when it is disabled or its object inactive.</summary>
        public Bounds bounds
        {
            get
            {
                if (!IsLive())
                {
                    return new Bounds();
                }
                Vector2[] outline = LocalOutline();
                Vector3[] points = new Vector3[outline.Length];
                for (int i = 0; i < outline.Length; i++)
                {
                    points[i] = outline[i] + m_Offset;
                }
                Bounds world = points.Length > 0 ? Collider.WorldBoundsOf(transform, points) : new Bounds(transform.position, Vector3.zero);
                // 2D shapes lie in the plane of the transform.
                world.center = new Vector3(world.center.x, world.center.y, transform.position.z);
                world.extents = new Vector3(world.extents.x, world.extents.y, 0f);
                return world;
            }
        }

        /// <summary>Whether the world point lies inside the collider's shape.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!IsLive())
            {
                return false;
            }
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - m_Offset);
        }

        /// <summary>The Rigidbody2D on this object or a parent, or null.</summary>
        internal Rigidbody2D AttachedBody
        {
            get
            {
                for (Transform node = transform; node != null; node = node.parent)
                {
                    Rigidbody2D body = node.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool IsLive()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        /// <summary>The shape's outline points in local space, without the offset.</summary>
        internal virtual Vector2[] LocalOutline()
        {
            return new Vector2[0];
        }

        /// <summary>Whether a local point (offset removed) lies inside the shape.</summary>
        internal virtual bool ContainsLocal(Vector2 point)
        {
            return false;
        }
    }
}
