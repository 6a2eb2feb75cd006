// Stand-in for Unity's Physics2D: global 2D settings and the step the player loop runs once a frame
// (springs, body integration, trigger messages between overlapping 2D colliders).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>
        /// Applies the springs, integrates every Rigidbody2D on an active object, then sends OnTriggerEnter2D
        /// (once, when the overlap begins) to both colliders' objects for every pair of live colliders whose
        /// world bounds overlap, where one is a trigger and one has a Rigidbody2D on itself or a parent.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return;
            }

            foreach (SpringJoint2D joint in Object.FindObjectsOfType<SpringJoint2D>())
            {
                if (joint.enabled)
                {
                    joint.ApplySpring();
                }
            }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Integrate(deltaTime);
            }
            SendTriggerMessages();
        }

        private static void SendTriggerMessages()
        {
            // Each live collider with its body and world bounds, worked out once for all the pairs.
            List<(Collider2D, Rigidbody2D, Bounds)> colliders = new List<(Collider2D, Rigidbody2D, Bounds)>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.IsLive())
                {
                    colliders.Add((collider, collider.AttachedBody, collider.bounds));
                }
            }

            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                (Collider2D a, Rigidbody2D bodyA, Bounds boundsA) = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    (Collider2D b, Rigidbody2D bodyB, Bounds boundsB) = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (bodyA == null && bodyB == null) || bodyA == bodyB)
                    {
                        continue;
                    }
                    if (!boundsA.Intersects(boundsB))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    if (!s_Touching.Contains((a, b)) && !s_Touching.Contains((b, a)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            s_Touching.Clear();
            s_Touching.UnionWith(touching);

            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.IsLive() && b.IsLive())
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                }
                if (a.IsLive() && b.IsLive())
                {
                    b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
