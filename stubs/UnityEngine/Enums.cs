// Stand-in for Unity's small UnityEngine enums Space, TextAnchor and TextureFormat (members used only,
// with Unity's numeric values).
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}
}
