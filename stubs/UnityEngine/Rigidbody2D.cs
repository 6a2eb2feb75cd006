// Stand-in for Unity's Rigidbody2D: a 2D body (velocity, forces, gravity, drag) that Physics2D.Step integrates
// and that moves its transform.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private bool m_IsKinematic;

        private Vector2 m_Velocity;
        private Vector2 m_Force;

        /// <summary>Linear velocity in world units per second.</summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }

        /// <summary>A kinematic body moves by its velocity only: no gravity, forces or drag.</summary>
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / m_Mass;
            }
            else
            {
                m_Force += force;
            }
        }

        /// <summary>One physics step: forces and gravity change the velocity, which moves the transform.</summary>
        internal void Integrate(float deltaTime)
        {
            if (!m_IsKinematic)
            {
                m_Velocity += (Physics2D.gravity * m_GravityScale + m_Force / m_Mass) * deltaTime;
                m_Velocity *= 1f / (1f + deltaTime * m_Drag);
            }
            m_Force = Vector2.zero;

            Vector3 position = transform.position;
            transform.position = new Vector3(position.x + m_Velocity.x * deltaTime, position.y + m_Velocity.y * deltaTime, position.z);
        }
    }
}
