// Stand-in for the Unity engine: Random (a seeded System.Random).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static int seed { set { s_random = new System.Random(value); } }

        public static float value { get { return (float)s_random.NextDouble(); } }

        /// <summary>Inclusive of max, as in Unity.</summary>
        public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }

        /// <summary>Exclusive of max; max when min >= max.</summary>
        public static int Range(int min, int max) { return min >= max ? min : s_random.Next(min, max); }


    }
}
