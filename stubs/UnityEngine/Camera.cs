// Stand-in for Unity's UnityEngine.Camera: headless, Render() draws nothing. The point conversions
// use an orthographic mapping from the camera's world position and orthographicSize over its pixel
// rect (rect times Screen, or times targetTexture when one is set); camera rotation is ignored.
// Viewport/screen z is the distance in front of the camera, as in Unity.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		// As in Unity: the first enabled camera in an active object tagged MainCamera, else null.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public void Render()
		{
		}

		private void PixelRect(out float px, out float py, out float pw, out float ph)
		{
			float sw = targetTexture != null ? targetTexture.width : Screen.width;
			float sh = targetTexture != null ? targetTexture.height : Screen.height;
			Rect r = rect;
			px = r.x * sw;
			py = r.y * sh;
			pw = r.width * sw;
			ph = r.height * sh;
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float px, py, pw, ph;
			PixelRect(out px, out py, out pw, out ph);
			Vector3 c = transform.position;
			float halfH = orthographicSize;
			float halfW = ph > 0f ? halfH * pw / ph : 0f;
			return new Vector3(c.x + (p.x * 2f - 1f) * halfW, c.y + (p.y * 2f - 1f) * halfH, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			float px, py, pw, ph;
			PixelRect(out px, out py, out pw, out ph);
			Vector3 c = transform.position;
			float halfH = orthographicSize;
			float halfW = ph > 0f ? halfH * pw / ph : 0f;
			return new Vector3(halfW != 0f ? ((p.x - c.x) / halfW + 1f) * 0.5f : 0.5f,
				halfH != 0f ? ((p.y - c.y) / halfH + 1f) * 0.5f : 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float px, py, pw, ph;
			PixelRect(out px, out py, out pw, out ph);
			return ViewportToWorldPoint(new Vector3(pw != 0f ? (p.x - px) / pw : 0f, ph != 0f ? (p.y - py) / ph : 0f, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float px, py, pw, ph;
			PixelRect(out px, out py, out pw, out ph);
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(px + v.x * pw, py + v.y * ph, v.z);
		}
	}
}
