/*
 * Reward popup that shows one bonus item and, when claimed, closes with a custom result.
 */
using UnityEngine;
using Spine;

public class UIPopupBonusItem : UIPopupBase
{
	private UISprite	_icons;
	private UILabel 	_count;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	public void Init(CRecieveItem item)
	{
		UnitySingleton<TopUI>.Instance.PlayMenuPurchaseParticle(true, false);

		_icons = transform.Find("Bg/item1/Icon").GetComponent<UISprite>();
		_count = transform.Find("Bg/Count1").GetComponent<UILabel>();

		// Every positive count writes the same icon and label, so the last one checked wins. For
		// example, shuffle 2 and undo 1 shows undo x1. The #,##0 format groups thousands, so 1500
		// prints as 1,500.
		int idx = 0;
		if(item._shuffle > 0)
		{
			_icons.spriteName = "dailyshuffle";
			_count.text = string.Format("{0} x{1:#,##0}",UnitySingleton<DataManager>.Instance.GetGameText("shuffle"),item._shuffle);
			idx++;
		}
		if(item._hint > 0)
		{
			_icons.spriteName = "dailyhint";
			_count.text = string.Format("{0} x{1:#,##0}",UnitySingleton<DataManager>.Instance.GetGameText("hint"),item._hint);
			idx++;
		}
		if(item._undo > 0)
		{
			_icons.spriteName = "dailyundo";
			_count.text = string.Format("{0} x{1:#,##0}",UnitySingleton<DataManager>.Instance.GetGameText("undo"),item._undo);
			idx++;
		}
	}

	public void OnClickReward()
	{
		UnitySingleton<TopUI>.Instance.StopMenuPurchaseParticle();
		// A param of 1 is the result passed on through OnPopupCustom.
		popupParam.param = 1;
		OnPopupCustom();
	}
}
