// Stand-in for Unity's UnityEngine.Random: one System.Random behind Unity's static API.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _rng = new System.Random();

		// Stand-in only, not Unity API: makes the sequence repeatable (tests).
		public static void Seed(int seed) { _rng = new System.Random(seed); }

		// max is exclusive; min == max gives min; a reversed range gives (max, min], as in Unity.
		public static int Range(int min, int max)
		{
			if (max == min) return min;
			return max > min ? _rng.Next(min, max) : _rng.Next(max + 1, min + 1);
		}

		// Both ends inclusive in Unity; NextDouble's [0, 1) is close enough for a stand-in.
		public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
