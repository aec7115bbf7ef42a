// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener: headless, no sound out.
// Clips are blank placeholders of length 0: a non-looping Play ends within the call, a looping one
// keeps isPlaying true until Stop or Pause. The playback position (time) of a 0-length clip is 0.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private bool _playing;
		private bool _paused;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;

		public float time { get { return 0f; } }

		public bool isPlaying { get { return _playing && !_paused && clip != null && loop; } }

		public void Play()
		{
			_playing = true;
			_paused = false;
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		// A one-shot plays beside the source's own clip and does not change isPlaying.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
		}

		public void Pause()
		{
			if (_playing) _paused = true;
		}

		public void UnPause()
		{
			_paused = false;
		}
	}

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioListener : Behaviour
	{
		private static float _volume = 1f;

		static AudioListener()
		{
			Headless.OnReset += () => _volume = 1f;
		}

		public static float volume { get { return _volume; } set { _volume = value; } }
	}
}
