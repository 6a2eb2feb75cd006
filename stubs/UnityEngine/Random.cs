// Stand-in for Unity's Random: a seedable, deterministic generator (xorshift128) behind Unity's API.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s_X;
        private static uint s_Y;
        private static uint s_Z;
        private static uint s_W;

        static Random()
        {
            InitState(0);
        }

        /// <summary>Restarts the sequence from the given seed.</summary>
        public static void InitState(int seed)
        {
            s_X = (uint)seed;
            s_Y = s_X * 1812433253u + 1u;
            s_Z = s_Y * 1812433253u + 1u;
            s_W = s_Z * 1812433253u + 1u;
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value { get { return (float)(NextUInt() / (double)uint.MaxValue); } }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int in [min, max): max is excluded (in (max, min] when max is below min, as Unity).</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + NextUInt() % ((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - NextUInt() % ((long)min - max));
            }
            return min;
        }

        private static uint NextUInt()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y;
            s_Y = s_Z;
            s_Z = s_W;
            s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
            return s_W;
        }
    }
}
