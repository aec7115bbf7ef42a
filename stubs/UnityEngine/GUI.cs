// Stand-in for Unity's immediate-mode UnityEngine.GUI, GUISkin, GUIStyle and GUIStyleState:
// headless, nothing is drawn; a button is clicked only by Headless.ClickGUIButton (its text).
namespace UnityEngine
{
	public static class GUI
	{
		private static readonly GUISkin _skin = new GUISkin();

		// The text of the button clicked in this frame's OnGUI pass (Headless.ClickGUIButton).
		internal static string Clicked;

		public static GUISkin skin { get { return _skin; } }

		public static bool Button(Rect position, string text) { return text == Clicked; }
		public static bool Button(Rect position, string text, GUIStyle style) { return text == Clicked; }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUISkin : Object
	{
		private readonly GUIStyle _button = new GUIStyle();

		public GUIStyle button { get { return _button; } }
	}

	public class GUIStyle
	{
		private readonly GUIStyleState _normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			_normal.textColor = other._normal.textColor;
			fontSize = other.fontSize;
			alignment = other.alignment;
		}

		public GUIStyleState normal { get { return _normal; } }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}
