// Stand-in for NGUI's NGUIText (the shared text-layout state and helpers), UIFont and BMSymbol.
// Text is measured with a fixed glyph width model instead of font metrics: a glyph is half the font size
// wide, a wide (CJK / full-width) one the full font size, control and zero-width characters nothing.
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public static UIFont bitmapFont;
	public static Font dynamicFont;
	public static int regionWidth;
	public static int regionHeight;
	public static float finalLineHeight;
	public static float finalSpacingX;
	public static int maxLines;
	public static float fontScale = 1f;
	public static bool encoding;
	public static bool useSymbols;

	// The size glyphs are measured at (set by UILabel.UpdateNGUIText).
	internal static int fontSize = 16;

	// Would request the text's glyphs from the dynamic font; the fixed model needs none.
	public static void Prepare(string text)
	{
	}

	// Width of ch at this scale under the fixed model; prev (for kerning) does not matter here.
	public static float GetGlyphWidth(int ch, int prev, float fontScale)
	{
		if (ch < 32 || ch == 0x200B || ch == 0xFEFF)
		{
			return 0f;
		}
		bool wide = (ch >= 0x1100 && ch <= 0x11FF) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
			|| (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60) || (ch >= 0xFFE0 && ch <= 0xFFE6);
		return (wide ? fontSize : fontSize * 0.5f) * fontScale;
	}

	// The bitmap font symbol (emoticon) starting at index; this stand-in has no symbol tables.
	public static BMSymbol GetSymbol(string text, int index, int textLength)
	{
		return null;
	}

	// Ends the line: a trailing space becomes the line break, otherwise one is appended.
	public static void EndLine(ref StringBuilder s)
	{
		int last = s.Length - 1;
		if (last >= 0 && s[last] == ' ')
		{
			s[last] = '\n';
		}
		else
		{
			s.Append('\n');
		}
	}

	// If an NGUI markup tag starts at index, moves index past it and returns true. Tags: [rrggbb],
	// [rrggbbaa], [aa] (alpha), [-], [b] [i] [u] [s] [c] [sub] [sup] and their [/..] closers, [url=..], [/url].
	public static bool ParseSymbol(string text, ref int index)
	{
		if (text == null || index < 0 || index + 2 >= text.Length || text[index] != '[')
		{
			return false;
		}
		int close = text.IndexOf(']', index + 1);
		if (close < 0)
		{
			return false;
		}
		string tag = text.Substring(index + 1, close - index - 1);
		bool known;
		switch (tag)
		{
			case "-":
			case "b": case "i": case "u": case "s": case "c": case "sub": case "sup":
			case "/b": case "/i": case "/u": case "/s": case "/c": case "/sub": case "/sup": case "/url":
				known = true;
				break;
			default:
				known = tag.StartsWith("url=") || ((tag.Length == 2 || tag.Length == 6 || tag.Length == 8) && IsHex(tag));
				break;
		}
		if (!known)
		{
			return false;
		}
		index = close + 1;
		return true;
	}

	private static bool IsHex(string s)
	{
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F')))
			{
				return false;
			}
		}
		return true;
	}
}

// A bitmap font; the game only swaps the dynamic font behind it.
public class UIFont : MonoBehaviour
{
	private Font _dynamicFont;

	public Font dynamicFont
	{
		get { return _dynamicFont; }
		set { _dynamicFont = value; }
	}
}

// A symbol (emoticon) sequence in a bitmap font.
public class BMSymbol
{
	public int length { get; private set; }
	public int advance { get; private set; }
}
