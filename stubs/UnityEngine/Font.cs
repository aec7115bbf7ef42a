// Stand-in for Unity's UnityEngine.Font: a blank font asset (only referenced, never measured here).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
