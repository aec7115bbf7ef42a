/*
 * Switches three shared UI fonts to the dynamic font that suits the app language.
 */
using UnityEngine;

public class UIFontLocale : MonoBehaviour
{
	public Font font_normal;
	public Font font_bold;
	public Font font_extra;
	public Font font_meiryo;
	public UIFont ui_font_normal;
	public UIFont ui_font_bold;
	public UIFont ui_font_number;

	void Awake()
	{
	}	

	/// <summary>
	/// Japanese uses font_meiryo for all three UI fonts. Chinese and Taiwanese use the bold font
	/// for numbers. Every other language uses font_extra for numbers. Any label built on these
	/// UIFont assets picks up the change.
	/// </summary>
	public void SetChangeFont(AppLanguage language)
	{
		if(language == AppLanguage.JPN)
		{
			ui_font_normal.dynamicFont = font_meiryo;
			ui_font_bold.dynamicFont = font_meiryo;
			ui_font_number.dynamicFont = font_meiryo;
		}
		else if(language == AppLanguage.CHI || language == AppLanguage.TAI)
		{
			ui_font_normal.dynamicFont = font_normal;
			ui_font_bold.dynamicFont = font_bold;
			ui_font_number.dynamicFont = font_bold;
		}
		else
		{
			ui_font_normal.dynamicFont = font_normal;
			ui_font_bold.dynamicFont = font_bold;
			ui_font_number.dynamicFont = font_extra;
		}
	}
}
