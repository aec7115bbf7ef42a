/*
 * Common popup that sets up its OK and Cancel buttons for the requested layout.
 */
using UnityEngine;
using Spine;

public class UIPopupCommon : UIPopupBase
{
	protected override void OnAwake()
	{
	}

	public override void SetButtonType(UIPopupPrefab type)
	{
		Transform trans = transform;

		Transform btn_no  = trans.Find("btn_cancel");
		Transform btn_yes = trans.Find("btn_ok");
		UILocaleText src_no  = btn_no.GetComponentInChildren<UILocaleText>();
		UILocaleText src_yes = btn_yes.GetComponentInChildren<UILocaleText>();

		// Ok hides Cancel, centres OK at x 0 while keeping its y, and relabels it with
		// btn_confirm. OkCancel shows both buttons with yes/no labels. Any other type leaves the
		// buttons as they are.
		switch(type)
		{
		case UIPopupPrefab.Ok:
			btn_no.gameObject.SetActive(false);
			btn_yes.gameObject.SetActive(true);
			btn_yes.localPosition = new Vector3(0, btn_yes.localPosition.y, 0);
			src_yes.findKey = "btn_confirm";
			src_yes.ApplyLocaleText();
			break;
		case UIPopupPrefab.OkCancel:
			btn_no.gameObject.SetActive(true);
			btn_yes.gameObject.SetActive(true);
			src_no.findKey = "btn_no";
			src_no.ApplyLocaleText();
			src_yes.findKey = "btn_yes";
			src_yes.ApplyLocaleText();
			break;
		}
	}
}
