// Stand-in for Unity's Random: one global seeded generator (xorshift128) behind Range, value, points in the unit circle/sphere and rotations.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s0, s1, s2, s3;
        private static int lastSeed;

        static Random()
        {
            InitState(unchecked(Environment.TickCount ^ (int)DateTime.Now.Ticks));
        }

        /// <summary>Restarts the sequence from a seed: the same seed gives the same numbers.</summary>
        public static void InitState(int seed)
        {
            lastSeed = seed;
            unchecked
            {
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
                if ((s0 | s1 | s2 | s3) == 0u) s3 = 1u;
            }
        }

        /// <summary>The seed last given (setting it calls InitState).</summary>
        public static int seed
        {
            get { return lastSeed; }
            set { InitState(value); }
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (float)(NextUInt() / (double)uint.MaxValue); }
        }

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min (included) to max (excluded); min when they are equal. Reversed bounds give (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min)
            {
                return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
            }
            return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
        }

        /// <summary>A point inside or on the circle of radius 1, uniformly spread.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = Math.Sqrt(value);
                double angle = value * 2.0 * Math.PI;
                return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
            }
        }

        /// <summary>A point on the sphere of radius 1, uniformly spread.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = 2.0 * value - 1.0;
                double angle = value * 2.0 * Math.PI;
                double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        /// <summary>A point inside or on the sphere of radius 1, uniformly spread.</summary>
        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
        }

        /// <summary>A uniformly random rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1 = value, u2 = value * 2.0 * Math.PI, u3 = value * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3))).normalized;
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }
    }
}
