// Stand-in for Unity's UnityEngine.UI namespace: src imports it but uses none of its types.
// A namespace with no type is not emitted, so this internal marker keeps it in the assembly.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker
	{
	}
}
