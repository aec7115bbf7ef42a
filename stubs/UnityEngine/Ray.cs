// Stand-in for Unity's UnityEngine.Ray and UnityEngine.RaycastHit: field types only here (no physics).
namespace UnityEngine
{
	public struct Ray
	{
	}

	public struct RaycastHit
	{
	}
}
