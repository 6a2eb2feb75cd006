// Stand-in for Unity's BoxCollider2D: a local rectangle of the given size around the offset.
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2[] LocalOutline()
        {
            Vector2 half = m_Size * 0.5f;
            return new Vector2[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) };
        }

        internal override bool ContainsLocal(Vector2 point)
        {
            return Math.Abs(point.x) <= m_Size.x * 0.5f && Math.Abs(point.y) <= m_Size.y * 0.5f;
        }
    }
}
