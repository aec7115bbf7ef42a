// Stand-in for Unity's UnityEngine.Collider2D and BoxCollider2D: headless, no physics runs.
// Collider2D is abstract (Unity can't add a bare one), so a lookup of it needs a concrete collider.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
	}
}
