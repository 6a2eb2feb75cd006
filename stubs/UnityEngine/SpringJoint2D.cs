// Stand-in for Unity's SpringJoint2D: a damped spring of rest length `distance` between an anchor on this
// object's Rigidbody2D and the connected body's anchor (or a world point); applied by Physics2D.Step.
using System;

namespace UnityEngine
{
    public class SpringJoint2D : Joint2D
    {
        [SerializeField] private Vector2 m_Anchor = Vector2.zero;
        [SerializeField] private Vector2 m_ConnectedAnchor = Vector2.zero;
        [SerializeField] private float m_Distance = 1f;
        [SerializeField] private float m_Frequency = 1f;
        [SerializeField] private float m_DampingRatio;
        [SerializeField] private bool m_AutoConfigureDistance = true;

        /// <summary>Anchor in this object's local space.</summary>
        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }

        /// <summary>Anchor in the connected body's local space, or in world space without a connected body.</summary>
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }

        /// <summary>The spring's rest length; setting it stops the automatic configuration.</summary>
        public float distance
        {
            get { return m_Distance; }
            set
            {
                m_Distance = value;
                m_AutoConfigureDistance = false;
            }
        }

        /// <summary>Oscillation frequency in Hz (0 or less: no spring force).</summary>
        public float frequency { get { return m_Frequency; } set { m_Frequency = value; } }
        public float dampingRatio { get { return m_DampingRatio; } set { m_DampingRatio = value; } }

        /// <summary>Adds the spring's force to this body (and the opposite force to the connected body).</summary>
        internal void ApplySpring()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body == null)
            {
                return;
            }
            Vector2 ownPoint = transform.TransformPoint(m_Anchor);
            Vector2 otherPoint = connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint(m_ConnectedAnchor) : m_ConnectedAnchor;
            Vector2 delta = ownPoint - otherPoint;
            float length = delta.magnitude;
            if (m_AutoConfigureDistance)
            {
                m_Distance = length;
                m_AutoConfigureDistance = false;
            }
            if (m_Frequency <= 0f || length < 1e-6f)
            {
                return;
            }

            float mass = body.mass;
            if (connectedBody != null && !connectedBody.isKinematic)
            {
                mass = body.mass * connectedBody.mass / (body.mass + connectedBody.mass);
            }
            float omega = 2f * (float)Math.PI * m_Frequency;
            Vector2 direction = delta / length;
            Vector2 relativeVelocity = body.velocity - (connectedBody != null ? connectedBody.velocity : Vector2.zero);
            float magnitude = -mass * omega * omega * (length - m_Distance) - 2f * mass * m_DampingRatio * omega * Vector2.Dot(relativeVelocity, direction);
            body.AddForce(direction * magnitude);
            if (connectedBody != null)
            {
                connectedBody.AddForce(direction * -magnitude);
            }
        }
    }
}
