// Stand-in for Unity's ForceMode2D: how Rigidbody2D.AddForce applies a force.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        /// <summary>A force, applied over the next physics step (scaled by its time).</summary>
        Force = 0,
        /// <summary>An instant change of momentum.</summary>
        Impulse = 1
    }
}
