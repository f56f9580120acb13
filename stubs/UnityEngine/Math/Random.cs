// Stand-in for UnityEngine: Random, a seedable generator over System.Random.
using System;

namespace UnityEngine {
    public static class Random {
        static System.Random generator = new System.Random(Environment.TickCount);

        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value { get { return (float)(generator.Next(0x1000001) / (double)0x1000000); } }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int in [min, max); min when both are equal; (max, min] when max is below min.</summary>
        public static int Range(int min, int max) {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(generator.NextDouble() * ((long)max - min)));
            return (int)(min - (long)(generator.NextDouble() * ((long)min - max)));
        }

        public static Vector2 insideUnitCircle {
            get {
                float angle = Range(0f, Mathf.PI * 2f);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
