// Stand-in for NGUI's UILabel: the text and font size as plain state; no glyphs are rendered.
public class UILabel : UIWidget
{
	private string _text = "";
	private int _fontSize = 16;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public int fontSize
	{
		get { return _fontSize; }
		set { _fontSize = value; }
	}

	// Loads this label's settings into NGUIText's shared state for the wrap helpers. The stand-in
	// label has no font assets, no extra spacing and no line limit: lines are fontSize tall and
	// glyphs are measured by NGUIText's fixed-width model.
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = _fontSize;
		NGUIText.fontScale = 1f;
		NGUIText.regionWidth = width;
		NGUIText.regionHeight = height;
		NGUIText.finalLineHeight = _fontSize;
		NGUIText.finalSpacingX = 0f;
		NGUIText.maxLines = 0;
		NGUIText.encoding = true;
		NGUIText.useSymbols = false;
		NGUIText.bitmapFont = null;
		NGUIText.dynamicFont = null;
	}
}
