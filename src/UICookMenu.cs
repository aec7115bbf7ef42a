/*
 * Drives one menu slot in a cooking store. Awake caches the widgets under "ui_menu" and "ui_deco".
 * RefreshUI then shows one of three looks, chosen by the assigned ExportCookMenu: cleared,
 * unlocked but not yet bought, or locked. In the unlocked look a gauge tweens toward the user's
 * coins divided by FinalCost, and the "new" marker lights once the coins cover the cost.
 * SetCookStoreData has to run before Start, because Start calls RefreshUI, which reads
 * cookMenuData directly. Clicks go out through onClickMenu, and MenuBuyCompleteAniamtion plays the
 * purchase sequence and drops in each deco child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UICookMenu : MonoBehaviour
{
	private UISprite ui_icon;

	private UISprite ui_new;

	private UISprite ui_gage;

	private UILabel ui_percent;

	private Color icon_color;

	private GameObject ui_deco;

	private Transform trans_deco;

	/// <summary>
	/// Resting local position of trans_menu, taken in Awake; RefreshUI sets sid 3 relative to it,
	/// so repeated refreshes don't stack the offset.
	/// </summary>
	private Vector3 menuPos;

	[SerializeField]
	public ExportCookMenu cookMenuData;

	public Action<UICookMenu> onClickMenu;

	public Transform trans_cache
	{
		get;
		private set;
	}

	public Transform trans_menu
	{
		get;
		private set;
	}

	public bool IsClear
	{
		get
		{
			// Unlike RefreshUI, this tolerates missing data and reports false.
			return cookMenuData != null && cookMenuData.IsClear;
		}
	}

	private void Awake()
	{
		trans_cache = base.transform;
		trans_menu = trans_cache.Find("ui_menu");
		menuPos = trans_menu.localPosition;
		ui_icon = trans_menu.Find("ui_icon").GetComponent<UISprite>();
		ui_gage = trans_menu.Find("ui_gage").GetComponent<UISprite>();
		ui_percent = trans_menu.Find("ui_gage/ui_percent").GetComponent<UILabel>();
		ui_new = trans_menu.Find("ui_new").GetComponent<UISprite>();
		ui_new.gameObject.SetActive(false);
		icon_color = ui_icon.color;
		trans_deco = trans_cache.Find("ui_deco");
		ui_deco = trans_deco.gameObject;
		// Starting empty with a "0%" label means the first refresh of an unlocked slot tweens up
		// from zero.
		ui_gage.fillAmount = 0f;
		SetGagePercent(ui_gage.fillAmount);
		UIButtonEvent.Get(trans_menu.gameObject).onClick = OnClickMenuIcon;
	}

	private void Start()
	{
		RefreshUI();
	}

	public bool IsCoinAvailable()
	{
		return UnitySingleton<AppManager>.Instance.UserItem.coin >= cookMenuData.FinalCost;
	}

	public float GetCoinRate()
	{
		// Example: 150 coins against a cost of 300 gives 0.5; 600 coins gives 2, clamped to 1.
		float value = (float)UnitySingleton<AppManager>.Instance.UserItem.coin / (float)cookMenuData.FinalCost;
		return Mathf.Clamp(value, 0f, 1f);
	}

	public void SetCookStoreData(ExportCookMenu data)
	{
		cookMenuData = data;
	}

	private void SetGagePercent(float rate)
	{
		// Floors rather than rounds, so 0.756 shows "75%" and the label reaches 100% only when the
		// gauge is full.
		int num = Mathf.FloorToInt(rate * 100f);
		ui_percent.text = $"{num}%";
	}

	public void RefreshUI(bool is_ani = false)
	{
		if (cookMenuData.IsClear)
		{
			ui_icon.spriteName = cookMenuData.res_icon;
			ui_icon.color = Color.white;
			ui_icon.enabled = true;
			// Slot sid 3 is raised 8 units when cleared and put back at menuPos when locked; the
			// unlocked branch leaves its position alone.
			if (cookMenuData.sid == 3)
			{
				trans_menu.localPosition = menuPos + new Vector3(0f, 8f);
			}
			ui_deco.SetActive(true);
			ui_gage.gameObject.SetActive(false);
			ui_new.gameObject.SetActive(false);
		}
		else if (cookMenuData.IsUnlock)
		{
			ui_icon.enabled = false;
			ui_deco.SetActive(false);
			ui_gage.gameObject.SetActive(true);
			float delay = 0f;
			// Animated refresh pops the slot to 1.2 scale and back (two yoyo loops of 0.15s) and
			// holds the gauge tween for 1s.
			if (is_ani)
			{
				delay = 1f;
				trans_menu.DOScale(1.2f, 0.15f).SetLoops(2, LoopType.Yoyo);
				UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.MENU_DECO_OPEN);
			}
			float coinRate = GetCoinRate();
			// When the gauge already matches, no tween runs, so the gauge sound doesn't play and
			// ui_new keeps its current state.
			if (ui_gage.fillAmount != coinRate)
			{
				DOTween.To(() => ui_gage.fillAmount, delegate(float x)
				{
					ui_gage.fillAmount = x;
				}, coinRate, 0.75f).SetDelay(delay).OnUpdate(delegate
				{
					SetGagePercent(ui_gage.fillAmount);
				})
					.OnComplete(delegate
					{
						UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.MENU_GUAGE);
						ui_new.gameObject.SetActive(IsCoinAvailable());
					});
			}
		}
		else
		{
			ui_icon.spriteName = "menu_comingsoon";
			ui_icon.color = icon_color;
			ui_icon.enabled = true;
			if (cookMenuData.sid == 3)
			{
				trans_menu.localPosition = menuPos;
			}
			ui_deco.SetActive(false);
			ui_gage.gameObject.SetActive(false);
			ui_new.gameObject.SetActive(false);
		}
		ui_icon.MakePixelPerfect();
		// Stops any ping-pong started by MenuBuyNotiAnimation, so every refresh leaves the slot at
		// normal scale.
		MenuBuyNotiAnimation(false);
	}

	public Vector3 GetMenuScreenPoint()
	{
		UICookingTower instance = UICookingTower.Instance;
		if (instance != null)
		{
			return instance.camera_cache.WorldToScreenPoint(trans_menu.position);
		}
		return Vector3.zero;
	}

	private void OnClickMenuIcon()
	{
		UICookingTower instance = UICookingTower.Instance;
		// Touch is accepted when no tower exists or the tower currently allows touch.
		if (!(instance != null) || instance.IsEnableTouch)
		{
			UnitySingleton<SoundManager>.Instance.PlayButtonClick();
			if (onClickMenu != null)
			{
				onClickMenu(this);
			}
		}
	}

	public void MenuBuyNotiAnimation(bool is_play = true)
	{
		TweenScale tweenScale = null;
		if (is_play)
		{
			// Scales between 1 and 1.1 every 0.3s in ping-pong until stopped with is_play false.
			tweenScale = TweenScale.Begin(trans_menu.gameObject, 0.3f, new Vector3(1.1f, 1.1f));
			tweenScale.from = Vector3.one;
			tweenScale.style = UITweener.Style.PingPong;
		}
		else
		{
			// Stopping only acts on an existing TweenScale; if none was ever added, scale is left
			// as is.
			tweenScale = trans_menu.GetComponent<TweenScale>();
			if (tweenScale != null)
			{
				tweenScale.enabled = false;
				trans_menu.localScale = Vector3.one;
			}
		}
	}

	public IEnumerator MenuBuyCompleteAniamtion(Action onComplete)
	{
		UnitySingleton<TopUI>.Instance.PlayMenuPurchaseParticle(true, true);
		// Six yoyo loops of 0.2s last 1.2s, which matches the wait below before scale is forced
		// back to one.
		trans_menu.DOScale(1.2f, 0.2f).SetLoops(6, LoopType.Yoyo);
		yield return new WaitForSeconds(1.2f);
		trans_menu.localScale = Vector3.one;
		// The refresh switches the slot to its cleared look, which activates ui_deco before its
		// children are hidden below.
		RefreshUI();
		UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.TOUCHBOOM).SetPosition(Vector3.zero, trans_menu);
		UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(trans_menu);
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.MENU_DECO_OPEN);
		// Every deco child is hidden first so the loop below can reveal them one at a time.
		for (int i = 0; i < trans_deco.childCount; i++)
		{
			Transform child = trans_deco.GetChild(i);
			child.gameObject.SetActive(false);
		}
		WaitForSeconds wait = new WaitForSeconds(0.3f);
		WaitForSeconds wait_short = new WaitForSeconds(0.1f);
		// Each child waits 0.3s, appears 100 units above its place, slides down in 0.1s, then pops
		// with effects and sound.
		for (int j = 0; j < trans_deco.childCount; j++)
		{
			yield return wait;
			Transform trans = trans_deco.GetChild(j);
			trans.gameObject.SetActive(true);
			Vector3 cur_pos = trans.localPosition;
			trans.SetLocalPositionY(cur_pos.y + 100f);
			trans.DOLocalMove(cur_pos, 0.1f);
			yield return wait_short;
			UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.TOUCHBOOM).SetPosition(Vector3.zero, trans);
			trans.DOScale(1.2f, 0.2f).SetEase(Ease.OutCirc).SetLoops(2, LoopType.Yoyo);
			UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(trans);
			UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.MENU_DECO_OPEN);
		}
		yield return wait;
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
