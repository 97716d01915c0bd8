// Stand-in for UnityEngine.Random (main-thread random numbers).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		// 0..1, both ends included
		public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + value * (max - min); }
	}
}
