// Stand-in for Unity's UnityEngine.ParticleSystem (with its MainModule and MinMaxCurve): headless,
// no particles. A blank placeholder system has duration 0, start lifetime 0 and no loop, so a Play
// ends at once. Play runs on scaled game time (Time.time); Simulate moves the time by hand and
// leaves the system paused, as in Unity.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private float _duration;
		private bool _loop;
		private float _startLifetime;
		private bool _playing;
		private float _playStart;
		private float _time;

		public MainModule main { get { return new MainModule(this); } }

		private float Elapsed { get { return Time.time - _playStart; } }

		public bool isPlaying { get { return _playing && (_loop || Elapsed < _duration + _startLifetime); } }

		// Playback position in [0, duration]; a looping system wraps.
		public float time
		{
			get
			{
				float t = _playing ? Elapsed : _time;
				if (_loop && _duration > 0f) return t % _duration;
				return t < _duration ? t : _duration;
			}
		}

		public void Play()
		{
			_playing = true;
			_playStart = Time.time;
			_time = 0f;
		}

		public void Stop()
		{
			_playing = false;
			_time = 0f;
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
			Simulate(t, withChildren, restart, true);
		}

		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
		{
			float start = restart ? 0f : time;
			_playing = false;
			_time = start + t;
		}

		public struct MainModule
		{
			private readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system)
			{
				_system = system;
			}

			public float duration { get { return _system._duration; } }
			public bool loop { get { return _system._loop; } }
			public MinMaxCurve startLifetime { get { return new MinMaxCurve(_system._startLifetime); } }
		}

		public struct MinMaxCurve
		{
			private readonly float _constant;

			public MinMaxCurve(float constant)
			{
				_constant = constant;
			}

			public float constant { get { return _constant; } }
		}
	}
}
