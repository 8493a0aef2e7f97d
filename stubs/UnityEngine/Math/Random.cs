// Stand-in for the Unity engine: UnityEngine.Random (process-wide random numbers with Unity's ranges).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        /// <summary>Integer in [min, max); min itself when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return rng.Next(min, max);
        }

        /// <summary>Float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>Float in [0, 1], both ends included.</summary>
        public static float value
        {
            get
            {
                const int steps = 1 << 24;
                return rng.Next(0, steps + 1) / (float)steps;
            }
        }
    }
}
