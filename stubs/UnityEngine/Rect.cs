// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle value type (x, y, width, height).
namespace UnityEngine
{
	public struct Rect
	{
		private float _x;
		private float _y;
		private float _width;
		private float _height;

		public Rect(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public void Set(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public float x { get { return _x; } set { _x = value; } }
		public float y { get { return _y; } set { _y = value; } }
		/// <summary>
		/// Read-only in this stub, unlike Unity's Rect, where width and height can also be set.
		/// </summary>
		public float width { get { return _width; } }
		public float height { get { return _height; } }

		public float xMin { get { return _x; } }
		public float xMax { get { return _x + _width; } }
		public float yMin { get { return _y; } }
	}
}
