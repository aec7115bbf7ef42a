// Stand-in for Unity's UnityEngine.LayerMask: the layer name table of the project settings.
// Unity's built-in layers, plus the game's own "TowerBG" in the first user slot (8).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] _layers =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "TowerBG"
		};

		// -1 for a name that is not in the table, as in Unity.
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(_layers, layerName);
		}
	}
}
