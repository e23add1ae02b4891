// Stand-in for UnityEngine.Random (int Range max-exclusive, float Range inclusive) over one System.Random; own code written from the game's calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_rng = new System.Random();
        private static int s_seed;

        static Random()
        {
            EngineLoop.OnReset += () => { s_rng = new System.Random(); };
        }

        /// <summary>Restarts the sequence from the given seed.</summary>
        public static void InitState(int seed)
        {
            s_seed = seed;
            s_rng = new System.Random(seed);
        }

        public static int seed
        {
            get { return s_seed; }
            set { InitState(value); }
        }

        /// <summary>Whole number in [min, max); when max is below min, in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return s_rng.Next(min, max);
            return max + 1 + s_rng.Next(0, min - max);
        }

        /// <summary>Float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>Float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (float)(s_rng.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float zc = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - zc * zc);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, zc);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }

        public static Color ColorHSV()
        {
            return new Color(value, value, value, 1f);
        }
    }
}
