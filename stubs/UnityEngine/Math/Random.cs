// Stand-in for UnityEngine (engine): Random, backed by a seedable System.Random (int Range max exclusive, float Range inclusive).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(s_Random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min < max)
				return s_Random.Next(min, max);
			if (min == max)
				return min;
			return max + 1 + s_Random.Next(0, min - max);
		}
	}
}
