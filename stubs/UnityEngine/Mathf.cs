// Stand-in for Unity's UnityEngine.Mathf: float math helpers with Unity's semantics
// (Lerp clamps t; Round/RoundToInt round halves to even as Unity does).
namespace UnityEngine
{
	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }

		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }

		public static float Min(float a, float b) { return a < b ? a : b; }

		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static int Min(int a, int b) { return a < b ? a : b; }

		public static int Min(params int[] values)
		{
			if (values.Length == 0) return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] < m) m = values[i];
			return m;
		}

		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
	}
}
