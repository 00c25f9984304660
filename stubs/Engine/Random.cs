// Stand-in for UnityEngine.Random (Range and value, on a System.Random that can be seeded).
namespace UnityEngine
{
	public static class Random
	{
		static int s_seed = System.Environment.TickCount;
		static System.Random s_rng = new System.Random(s_seed);

		// Setting the seed restarts the sequence (Unity 4's Random.seed).
		public static int seed
		{
			get { return s_seed; }
			set { s_seed = value; s_rng = new System.Random(value); }
		}

		// In [0, 1], both ends included.
		public static float value { get { return (float)(s_rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); } }

		// max is exclusive; an empty range gives min.
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }

		// max is inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
