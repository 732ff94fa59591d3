// Stand-in for Unity's engine (UnityEngine.Random): not Unity; System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // min inclusive, max exclusive (min when max <= min), as in Unity.
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        // both ends inclusive, as in Unity.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }
    }
}
