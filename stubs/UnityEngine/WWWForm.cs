// Stand-in for Unity's UnityEngine.WWWForm: form fields for a web post. Headless nothing is posted,
// so the fields are not kept.
namespace UnityEngine
{
	public class WWWForm
	{
		public void AddField(string fieldName, int i)
		{
		}
	}
}
