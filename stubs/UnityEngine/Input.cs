// Stand-in for Unity's UnityEngine.Input and UnityEngine.KeyCode (members used only, Unity's values):
// the host presses a key or mouse button for one frame through Headless; no device.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static HashSet<int> _pendingButtons = new HashSet<int>();
		static HashSet<int> _buttons = new HashSet<int>();

		// A key set through Headless.SetKeyDown is a tap: pressed and released within the next frame.
		public static bool GetKeyUp(KeyCode key) { return _keys.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return _buttons.Contains(button); }

		// Screen pixels; stand-ins that deliver touches (UICamera) set it.
		public static Vector3 mousePosition { get; internal set; }

		internal static void Press(KeyCode key) { _pendingKeys.Add(key); }

		internal static void PressMouse(int button) { _pendingButtons.Add(button); }

		internal static void BeginFrame()
		{
			HashSet<KeyCode> k = _keys;
			_keys = _pendingKeys;
			_pendingKeys = k;
			_pendingKeys.Clear();
			HashSet<int> b = _buttons;
			_buttons = _pendingButtons;
			_pendingButtons = b;
			_pendingButtons.Clear();
		}

		internal static void EndFrame()
		{
			_keys.Clear();
			_buttons.Clear();
		}

		internal static void Reset()
		{
			_pendingKeys.Clear();
			_keys.Clear();
			_pendingButtons.Clear();
			_buttons.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		Escape = 27,
		Alpha1 = 49,
		Alpha2 = 50,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
	}
}
