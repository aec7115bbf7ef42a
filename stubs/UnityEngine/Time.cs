// Stand-in for Unity's UnityEngine.Time: a fixed 1/60 s frame scaled by timeScale, driven by Headless.Step.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameTime = 1f / 60f;
		internal static double _time;
		static double _unscaledTime;
		static int _frameCount;
		static float _deltaTime = FrameTime;
		static float _timeScale = 1f;

		public static float deltaTime { get { return _deltaTime; } }

		public static float smoothDeltaTime { get { return _deltaTime; } }

		public static float unscaledDeltaTime { get { return FrameTime; } }

		public static float time { get { return (float)_time; } }

		/// <summary>
		/// This stub advances it only by the fixed frame time, unlike Unity, which gives the real
		/// time elapsed since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)_unscaledTime; } }

		public static int frameCount { get { return _frameCount; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance()
		{
			_frameCount++;
			_deltaTime = FrameTime * _timeScale;
			_time += _deltaTime;
			_unscaledTime += FrameTime;
		}

		internal static void Reset()
		{
			_time = 0;
			_unscaledTime = 0;
			_frameCount = 0;
			_timeScale = 1f;
			_deltaTime = FrameTime;
		}
	}
}
