// Stands in for Unity's math types (UnityEngine.Random), written from the game's calls: a seedable xorshift128
// generator. The default seed is fixed, so a run repeats exactly; setting seed restarts the sequence.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 0;

        private static int s_Seed;
        private static uint s_X, s_Y, s_Z, s_W;

        static Random()
        {
            Reseed(DefaultSeed);
        }

        /// <summary>The seed last set; setting it restarts the sequence.</summary>
        public static int seed
        {
            get { return s_Seed; }
            set { Reseed(value); }
        }

        /// <summary>A number in 0..1, both ends included.</summary>
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        /// <summary>A number from min up to but not including max; min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            uint span = unchecked((uint)(max - min));
            return unchecked(min + (int)(NextUInt() % span));
        }

        /// <summary>A number from min to max, both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sq = p.sqrMagnitude;
                    if (sq <= 1f && sq > 1e-4f)
                        return p / (float)Math.Sqrt(sq);
                }
            }
        }

        private static void Reseed(int newSeed)
        {
            s_Seed = newSeed;
            unchecked
            {
                s_X = (uint)newSeed;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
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
