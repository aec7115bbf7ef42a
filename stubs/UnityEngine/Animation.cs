// Stand-in for Unity's UnityEngine.Animation and UnityEngine.AnimationClip: headless state holder.
// Clips are blank placeholders with no frames: a Play plays for the rest of the frame it was called in,
// so a loop that yields while isPlaying moves on at the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();

		public AnimationClip clip { get; set; }

		private int _playFrame = -1;

		public bool isPlaying { get { return _playFrame == Time.frameCount; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			_clips[newName] = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationClip c;
			return _clips.TryGetValue(name, out c) ? c : null;
		}

		// false when there is no clip to play, as in Unity.
		public bool Play()
		{
			_playFrame = Time.frameCount;
			return clip != null;
		}

		public bool Play(string animation)
		{
			_playFrame = Time.frameCount;
			return GetClip(animation) != null;
		}

		public void Stop()
		{
			_playFrame = -1;
		}
	}

	public class AnimationClip : Object
	{
	}
}
