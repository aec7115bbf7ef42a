// Stand-in for NGUI's NGUIMath: the frame-rate independent spring interpolation the game's card movement uses.
using UnityEngine;

public static class NGUIMath
{
	// Moves from toward to by the fraction a spring of this strength covers in deltaTime seconds.
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringLerp(strength, deltaTime);
	}

	// Per millisecond the spring closes 0.001 * strength of the remaining gap (clamped to 1), so over
	// ms milliseconds it covers 1 - (1 - k)^ms. A step longer than one second counts as one second.
	private static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
		{
			deltaTime = 1f;
		}
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float k = Mathf.Clamp01(0.001f * strength);
		return 1f - (float)System.Math.Pow(1f - k, ms);
	}
}
