/*
 * Attendance popup that lists one reward tile per entry from DataManager's attend-reward list.
 * OnAwake first runs InitUI, which caches the template item and grid and wires the close button.
 * It then runs LoadAttendItemList, which clears the grid and clones the template once per reward.
 * Each clone gets a nested UIAttendanceItem that fills in its day, count and icon.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;
using ApiProtocol.DataInfo;
using DataInfo;

public class UIPopupAttendance : UIPopupBase
{
	private Transform	cacheTrans;
	private GameObject	prefab_item;
	private UIGrid		ui_grid;

	private List<UIAttendanceItem> 	itemList	= new List<UIAttendanceItem>();
	private UserEventData 			userEventData;

	// ------------------------------------------------------------------------------------------
	protected override void OnAwake()
	{
		InitUI();
		LoadAttendItemList();
	}

	private void InitUI()
	{
		// This runs on every call, before the early return, so the event data is fetched again
		// even when the UI is already cached.
		userEventData = UnitySingleton<AppManager>.Instance.UserEvent;

		// A non-null cache means the lookups below have already run, so later calls do no repeated
		// Find work.
		if(cacheTrans != null) return;

		cacheTrans		= transform;
		prefab_item 	= cacheTrans.Find("ui_item").gameObject;
		// The template stays hidden so that only the activated clones appear in the grid.
		prefab_item.SetActive(false);

		ui_grid		= cacheTrans.Find("ui_grid").GetComponent<UIGrid>();
		
		UIButtonEvent close_btn = UIButtonEvent.Get(cacheTrans.Find("btn_close").gameObject);close_btn.onClick = OnClickClose;
	}

	private void LoadAttendItemList()
	{
		// Clearing both the list and the grid children first stops a repeated load from stacking
		// duplicate tiles.
		itemList.Clear();
		UtilityTools.DestroyChild(ui_grid.transform);

		GameObject cachedGameObject = ui_grid.gameObject;
		List<ExportAttendReward> userData = UnitySingleton<DataManager>.Instance.GetAttendRewardList();
		
		for(int i=0; i<userData.Count; ++i)
		{
			GameObject itemObject = NGUITools.AddChild(cachedGameObject, prefab_item);
			itemObject.SetActive(true);

			// The script is added at runtime, so on an active clone its Awake runs here, before
			// SetRewardData.
			UIAttendanceItem itemScript = itemObject.AddComponent<UIAttendanceItem>();
			itemScript.SetRewardData(userData[i]);
			itemList.Add(itemScript);
		}
		
		// Called after all clones exist so the grid lays them out in one pass.
		ui_grid.Reposition();
	}

	private void RefreshUI()
	{
	}

	private void OnClickClose()
	{
		PlaySoundBtnClick();
		OnPopupCancel();
	}

	/// <summary>
	/// Tile component that maps one ExportAttendReward onto its day label, count label and icon.
	/// </summary>
	public class UIAttendanceItem : MonoBehaviour
	{
		private Transform	cacheTrans;
		private UILabel		ui_day;
		private UILabel		ui_count;
		private UISprite	ui_icon;
		public ExportAttendReward rewardData { get; private set; }

		void Awake()
		{
			InitUI();
		}

		public void SetRewardData(ExportAttendReward reward_data)
		{
			// Fetches the child references here too, so the tile works even if Awake has not run
			// yet.
			InitUI();
			rewardData = reward_data;
			RefreshUI();
		}

		private void InitUI()
		{
			if(cacheTrans != null) return;

			cacheTrans 	= transform;
			ui_day 		= cacheTrans.Find("ui_day").GetComponent<UILabel>();
			ui_count	= cacheTrans.Find("ui_count").GetComponent<UILabel>();
			ui_icon		= cacheTrans.Find("ui_icon").GetComponent<UISprite>();
		}

		public void RefreshUI()
		{
			// A null reward hides the tile instead of showing stale text.
			if(rewardData == null )
			{
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			ui_day.text = string.Format("{0}",rewardData.day);
			ui_count.text = string.Format("x{0}",rewardData.count);

			// A reward type with no case here keeps whatever sprite the icon already had.
			switch(rewardData.reward)
			{
			case ExportAttendReward.RewardType.Coin:
				ui_icon.spriteName = "dailycoin";
				break;
			case ExportAttendReward.RewardType.Star:
				ui_icon.spriteName = "star_effect";
				break;
			case ExportAttendReward.RewardType.Hint:
				ui_icon.spriteName = "dailyhint";
				break;
			case ExportAttendReward.RewardType.Undo:
				ui_icon.spriteName = "dailyundo";
				break;
			case ExportAttendReward.RewardType.Shuffle:
				ui_icon.spriteName = "dailyshuffle";
				break;
			case ExportAttendReward.RewardType.ItemSet:
				ui_icon.spriteName = "dailyjackpot";
				break;
			case ExportAttendReward.RewardType.CardDeck:
				ui_icon.spriteName = "icon_reward";
				break;
			}
		}
	}
}
