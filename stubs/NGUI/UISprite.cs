// Stand-in for NGUI's sprite widgets (UIBasicSprite, UISprite, UI2DSprite, UITexture): the sprite name, fill, flip and texture as plain state.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing = 0,
		Vertically = 2,
	}

	private float _fillAmount = 1f;
	private Flip _flip = Flip.Nothing;

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}

	public Flip flip
	{
		get { return _flip; }
		set { _flip = value; }
	}
}

public class UISprite : UIBasicSprite
{
	private string _spriteName;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	// Would size the widget to the sprite's pixels; there is no atlas with sprite sizes here, so the
	// size stays as it is.
	public void MakePixelPerfect()
	{
	}
}

public class UI2DSprite : UIBasicSprite
{
}

public class UITexture : UIBasicSprite
{
	private Texture _mainTexture;

	public Texture mainTexture
	{
		get { return _mainTexture; }
		set { _mainTexture = value; }
	}
}
