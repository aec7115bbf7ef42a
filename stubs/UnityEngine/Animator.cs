// Stand-in for Unity's UnityEngine.Animator and UnityEngine.AnimatorStateInfo: headless, no state
// machine runs. Parameters and Play requests are accepted (the game never reads them back); every
// state is a blank placeholder of length 0.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		// A stable 32-bit hash of the name (FNV-1a), equal for equal names across runs.
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char ch in name)
				{
					h ^= ch;
					h *= 16777619;
				}
				return (int)h;
			}
		}

		public void SetBool(string name, bool value) { }
		public void SetBool(int id, bool value) { }
		public void SetInteger(string name, int value) { }
		public void SetInteger(int id, int value) { }
		public void SetTrigger(string name) { }
		public void Play(string stateName) { }
		public void Rebind() { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}
	}

	public struct AnimatorStateInfo
	{
		public float length { get { return 0f; } }
	}
}
