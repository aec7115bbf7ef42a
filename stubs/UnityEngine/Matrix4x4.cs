// Stand-in for Unity's UnityEngine.Matrix4x4: only passed through Gizmos.matrix, so it holds no elements.
namespace UnityEngine
{
	public struct Matrix4x4
	{
	}
}
