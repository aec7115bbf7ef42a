// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture and Graphics: headless, no
// pixels are kept or drawn; sizes are real. ReadPixels/Apply/Blit have nothing to copy.
namespace UnityEngine
{
	public class Texture : Object
	{
		private readonly int _width;
		private readonly int _height;

		protected Texture(int width, int height)
		{
			_width = width;
			_height = height;
		}

		public int width { get { return _width; } }
		public int height { get { return _height; } }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// The format and mipChain arguments are dropped here; Unity keeps them on the texture.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		private static RenderTexture _active;

		static RenderTexture()
		{
			Headless.OnReset += () => _active = null;
		}

		/// <summary>
		/// The depth argument is dropped here; Unity keeps it as the texture's depth.
		/// </summary>
		public RenderTexture(int width, int height, int depth) : base(width, height)
		{
		}

		public static RenderTexture active { get { return _active; } set { _active = value; } }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}
}
