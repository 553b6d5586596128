// Stand-in for the Unity engine (UnityEngine.Random): own code written from the game's callers.
using System;

namespace UnityEngine
{
    /// <summary>Static pseudo-random source (xorshift128), seeded from the clock at start-up.</summary>
    public static class Random
    {
        private static uint s0, s1, s2, s3;

        static Random()
        {
            Seed(Environment.TickCount ^ (int)DateTime.Now.Ticks);
        }

        private static void Seed(int seed)
        {
            // Same kind of seeding as Unity's xorshift128: a linear congruential expansion of the seed.
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
            if ((s0 | s1 | s2 | s3) == 0)
                s3 = 1u;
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

        /// <summary>Random float in [0, 1], both ends inclusive.</summary>
        private static float NextFloat()
        {
            return (NextUInt() & 0x7FFFFFu) / 8388607f;
        }

        /// <summary>Random float in [0, 1] (inclusive).</summary>
        public static float value { get { return NextFloat(); } }

        /// <summary>Random float in [min, max] (both inclusive).</summary>
        public static float Range(float min, float max)
        {
            float t = NextFloat();
            return min + (max - min) * t;
        }

        /// <summary>Random int in [min, max) (max exclusive); returns min when min == max.
        /// If min > max the result lies in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
                return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
            if (min > max)
                return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
            return min;
        }

        /// <summary>Uniform random point inside (or on) the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    float x = NextFloat() * 2f - 1f;
                    float y = NextFloat() * 2f - 1f;
                    float z = NextFloat() * 2f - 1f;
                    if (x * x + y * y + z * z <= 1f)
                        return new Vector3(x, y, z);
                }
            }
        }

        /// <summary>Uniform random point on the surface of the sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = NextFloat() * 2f - 1f;
                float phi = NextFloat() * 2f * Mathf.PI;
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(phi), r * (float)Math.Sin(phi), z);
            }
        }

        /// <summary>Uniform random point inside (or on) the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    float x = NextFloat() * 2f - 1f;
                    float y = NextFloat() * 2f - 1f;
                    if (x * x + y * y <= 1f)
                        return new Vector2(x, y);
                }
            }
        }
    }
}
