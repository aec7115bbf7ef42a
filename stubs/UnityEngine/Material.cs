// Stand-in for Unity's UnityEngine.Material, Shader and Renderer: headless, nothing is drawn.
// No shaders are built into the headless player, so Shader.Find gives null as Unity does for a
// missing one. A Renderer starts with a blank material of its own.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader)
		{
		}

		public int renderQueue { get; set; }

		// Shader values are not kept: nothing reads them back headless.
		public void SetFloat(string name, float value)
		{
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return null;
		}
	}

	public class Renderer : Component
	{
		private Material _sharedMaterial;

		public Material sharedMaterial
		{
			get { return _sharedMaterial ?? (_sharedMaterial = new Material(null)); }
		}
	}
}
