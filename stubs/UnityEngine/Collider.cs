// Stand-in for Unity's Collider (3D): the base of the 3D colliders; bounds in world space.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>The world-space box around the collider; empty when it is disabled or its object inactive.</summary>
        public Bounds bounds
        {
            get
            {
                if (!m_Enabled || !gameObject.activeInHierarchy)
                {
                    return new Bounds();
                }
                return WorldBounds();
            }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The world box around the eight corners of a local box.</summary>
        internal static Bounds WorldBoundsOf(Transform transform, Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            }
            return WorldBoundsOf(transform, corners);
        }

        /// <summary>The world-space box around the given local points.</summary>
        internal static Bounds WorldBoundsOf(Transform transform, Vector3[] localPoints)
        {
            Bounds result = new Bounds(transform.TransformPoint(localPoints[0]), Vector3.zero);
            for (int i = 1; i < localPoints.Length; i++)
            {
                result.Encapsulate(transform.TransformPoint(localPoints[i]));
            }
            return result;
        }
    }
}
