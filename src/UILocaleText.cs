/*
 * Fills a UILabel with game text looked up by findKey, optionally wrapped in a format string. Each
 * instance adds itself to a static list in Awake and removes itself in OnDestroy, so
 * OnAppFontChangeEvent can reapply text to all live instances at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILocaleText : MonoBehaviour {

	[HideInInspector]
	public string findKey;

	[HideInInspector]
	public string format;

	public UILabel target;

	static List<UILocaleText> localeTextList = new List<UILocaleText>();

	public static void OnAppFontChangeEvent () {
		for (int i = 0; i < localeTextList.Count; ++i) {
			localeTextList [i].ApplyLocaleText ();
		}
	}

	void Awake () {
		enabled = false;
		
		localeTextList.Add (this);

		// Get UILabel
		if (target == null) {
			target = GetComponent<UILabel> ();
		}

		// Apply Text
		ApplyLocaleText ();
	}

	void OnDestroy () {
		localeTextList.Remove (this);
	}

	void SetLocalText (string text) {
		if (target != null) {
			target.text = text;
		}
	}

	string GetFindText (string _id) {
		string findText = UnitySingleton<DataManager>.Instance.GetGameText (_id);
		
		return findText;
	}

	public void ApplyLocaleText () {
		string text = GetFindText (findKey);
		// An empty lookup result leaves the label's current text untouched.
		if (string.IsNullOrEmpty (text)) {
			return;
		}
		
		LocaleTextCommit (this, text, format);
	}

	public static void LocaleTextCommit (UILocaleText target, string text_value, string fmt) {
		if (target != null && !string.IsNullOrEmpty (text_value)) {
			// The format is used only if it contains a {0} placeholder: fmt "Lv {0}" with text "5"
			// gives "Lv 5", while a format without {0} is ignored and the raw text is shown.
			if (!string.IsNullOrEmpty (fmt) && fmt.IndexOf ("{0}") != -1) {
				target.SetLocalText (string.Format (fmt, text_value));
			} else {
				target.SetLocalText (text_value);
			}
		}
	}
}
