// Stand-in for Unity's PolygonCollider2D: a local polygon (one path of points) around the offset.
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = new Vector2[0];

        /// <summary>The polygon's corners in local space (a copy, as Unity).</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        internal override Vector2[] LocalOutline()
        {
            return m_Points;
        }

        /// <summary>Even-odd rule point-in-polygon test.</summary>
        internal override bool ContainsLocal(Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = m_Points.Length - 1; i < m_Points.Length; j = i++)
            {
                Vector2 a = m_Points[i];
                Vector2 b = m_Points[j];
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
