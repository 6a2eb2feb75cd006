// Stand-in for Unity's Joint2D: the base of the 2D joints (the body a joint connects to).
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_ConnectedBody;

        /// <summary>The other body; null joins this one to a fixed point in the world.</summary>
        public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
    }
}
