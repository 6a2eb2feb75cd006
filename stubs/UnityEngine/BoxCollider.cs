// Stand-in for Unity's BoxCollider: a local box (center, size) whose world bounds follow the transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds WorldBounds()
        {
            return WorldBoundsOf(transform, new Bounds(m_Center, m_Size));
        }
    }
}
