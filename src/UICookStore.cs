/*
 * Runs one store floor. Awake caches the background, the optional title, the timer, the child
 * UICookMenu slots and four guest waypoints. Start then binds menu data to the slots, reuses or
 * spawns a clerk, and schedules the first guest, so SetCookStoreData must come before Start.
 * Guests walk across one at a time and are replaced when they exit, with at most two alive at
 * once. A menu click opens an info popup. After a purchase, the last cleared slot plays its
 * animation, then the store refreshes, adds a guest and raises onAddStoreMenu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICookStore : MonoBehaviour
{
	/// <summary>
	/// Guest OrderDepth values begin at 2 (list index plus 2), above the clerk at 1.
	/// </summary>
	public const int GuestStartDepth = 2;

	private UISprite ui_store_bg;

	private UILabel ui_title;

	private Transform trans_enter;

	private Transform trans_wait;

	private Transform trans_wait_r;

	private Transform trans_exit;

	private List<CookGuest> cookGuestList = new List<CookGuest>();

	private CookGuest ui_cook_clerk;

	/// <summary>
	/// Store height, used by PositionCenter to find the vertical midpoint.
	/// </summary>
	[SerializeField]
	private int height;

	[SerializeField]
	public ExportCookStore cookStoreData;

	private UICookStoreTime ui_store_time;

	private UICookMenu[] cookMenuList;

	public Action<UICookStore> onAddStoreMenu;

	private AppManager appManager;

	private DataManager dataManager;

	public Transform trans_cache
	{
		get;
		private set;
	}

	public int Height
	{
		get
		{
			return height;
		}
	}

	public bool IsForceMenuBuy
	{
		get;
		set;
	}

	public bool isGuestScreenOut
	{
		get;
		set;
	}

	public Vector3 PositionCenter
	{
		get
		{
			Vector3 position = trans_cache.position;
			// Example: a store at y 500 with height 300 has its center at y 650.
			position.y += (float)Height * 0.5f;
			return position;
		}
	}

	public UICookMenu CurrentCookMenu
	{
		get
		{
			if (cookMenuList != null)
			{
				// Scans from the last slot down, so the highest-index unlocked slot wins; null
				// when none is unlocked.
				for (int num = cookMenuList.Length - 1; num >= 0; num--)
				{
					UICookMenu uICookMenu = cookMenuList[num];
					if (uICookMenu.cookMenuData != null && uICookMenu.cookMenuData.IsUnlock)
					{
						return uICookMenu;
					}
				}
			}
			return null;
		}
	}

	public UICookMenu FirstCookMenu
	{
		get
		{
			if (cookMenuList != null)
			{
				// Returns slot 0 whether or not LoadMenuList deactivated it.
				return cookMenuList[0];
			}
			return null;
		}
	}

	public UICookMenu LastCookMenu
	{
		get
		{
			if (cookMenuList != null)
			{
				for (int num = cookMenuList.Length - 1; num >= 0; num--)
				{
					UICookMenu uICookMenu = cookMenuList[num];
					// A mid above zero marks a slot holding a real menu; the last such slot is
					// returned.
					if (uICookMenu.cookMenuData != null && uICookMenu.cookMenuData.mid > 0)
					{
						return uICookMenu;
					}
				}
			}
			return null;
		}
	}

	public UICookMenu LastClearCookMenu
	{
		get
		{
			if (cookMenuList != null)
			{
				for (int num = cookMenuList.Length - 1; num >= 0; num--)
				{
					UICookMenu uICookMenu = cookMenuList[num];
					if (uICookMenu.IsClear)
					{
						return uICookMenu;
					}
				}
			}
			return null;
		}
	}

	public int CurrentCookMenuIndex
	{
		get
		{
			if (cookMenuList != null)
			{
				// Same scan as CurrentCookMenu but yields the index, or -1 when nothing is
				// unlocked.
				for (int num = cookMenuList.Length - 1; num >= 0; num--)
				{
					UICookMenu uICookMenu = cookMenuList[num];
					if (uICookMenu.cookMenuData != null && uICookMenu.cookMenuData.IsUnlock)
					{
						return num;
					}
				}
			}
			return -1;
		}
	}

	private void Awake()
	{
		appManager = UnitySingleton<AppManager>.Instance;
		dataManager = UnitySingleton<DataManager>.Instance;
		trans_cache = base.transform;
		ui_store_bg = trans_cache.Find("ui_bg").GetComponent<UISprite>();
		Transform transform = trans_cache.Find("ui_title");
		// Title is optional; without "ui_title" the field stays null and SetStoreTitle skips it.
		if (transform != null)
		{
			ui_title = trans_cache.Find("ui_title").GetComponent<UILabel>();
		}
		ui_store_time = trans_cache.Find("ui_store_time").GetComponent<UICookStoreTime>();
		// Slots come in hierarchy order, and LoadMenuList pairs them with menuDataList by that
		// index; inactive children are not included.
		cookMenuList = trans_cache.GetComponentsInChildren<UICookMenu>();
		trans_enter = trans_cache.Find("ui_guest/enter");
		trans_wait = trans_cache.Find("ui_guest/wait");
		trans_wait_r = trans_cache.Find("ui_guest/wait_r");
		trans_exit = trans_cache.Find("ui_guest/exit");
	}

	private void Start()
	{
		SetStoreTitle();
		LoadMenuList();
		LoadStoreClerk();
		// The first guest gets an extra 2 to 4 seconds on top of its own random delay.
		LoadCookGuest(UnityEngine.Random.Range(2f, 4f));
	}

	public void SetCookStoreData(ExportCookStore data)
	{
		cookStoreData = data;
		ui_store_time.SetCookStoreData(data);
	}

	private void LoadStoreClerk()
	{
		Transform transform = trans_cache.Find("ui_clerk");
		// A clerk already placed under "ui_clerk" is reused; otherwise the prefab named by
		// cookStoreData.clerk is loaded.
		ui_cook_clerk = transform.GetComponentInChildren<CookGuest>();
		if (ui_cook_clerk == null)
		{
			GameObject original = ResourceHelper.LoadAssetPrefab($"Prefab/CookingClerk/{cookStoreData.clerk}");
			if (original != null)
			{
				GameObject gameObject = NGUITools.AddChild(transform.gameObject, original);
				ui_cook_clerk = gameObject.GetComponent<CookGuest>();
			}
		}
		if (ui_cook_clerk != null)
		{
			ui_cook_clerk.SetGuestState(CookGuest.GuestState.None);
			// Depth 1 keeps the clerk below guests, which start at 2.
			ui_cook_clerk.OrderDepth = 1;
			ui_cook_clerk.DirectionRight = false;
		}
	}

	private void LoadCookGuest(float add_delay = 1f)
	{
		// Guests appear only after at least one menu is cleared, and only while one or none exist,
		// which caps the crowd at two.
		if (cookStoreData != null && cookStoreData.MenuClearCount != 0 && cookGuestList.Count <= 1)
		{
			// This local shadows the field; the field is reached later through this.cookGuestList.
			List<ExportCookGuest> cookGuestList = dataManager.GetCookGuestList();
			if (cookGuestList != null && cookGuestList.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, cookGuestList.Count);
				ExportCookGuest exportCookGuest = cookGuestList[index];
				GameObject gameObject = ResourceHelper.LoadAssetPrefab($"Prefab/Guest/{exportCookGuest.res}");
				GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity, trans_cache);
				gameObject2.name = gameObject.name;
				Transform transform = gameObject2.transform;
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;
				CookGuest cookGuest = gameObject2.GetComponent<CookGuest>();
				if (cookGuest == null)
				{
					cookGuest = gameObject2.AddComponent<CookGuest>();
				}
				// Moves the enter and exit points just past the left and right viewport edges (-5%
				// and 105%) so guests walk in from off screen.
				if (isGuestScreenOut)
				{
					UICookingTower instance = UICookingTower.Instance;
					if (instance != null && (bool)instance.camera_cache)
					{
						Vector3 vector = instance.camera_cache.ViewportToWorldPoint(new Vector3(-0.05f, 0f, 0f));
						Vector3 vector2 = instance.camera_cache.ViewportToWorldPoint(new Vector3(1.05f, 0f, 0f));
						trans_enter.SetPositionX(vector.x);
						trans_exit.SetPositionX(vector2.x);
					}
				}
				cookGuest.cookGuestData = exportCookGuest;
				cookGuest.delay = UnityEngine.Random.Range(0f, 3f) + add_delay;
				// Coin flip: 0 walks enter to wait to exit facing right; 1 walks the other way
				// using wait_r.
				int num = UnityEngine.Random.Range(0, 2);
				if (num == 0)
				{
					cookGuest.DirectionRight = true;
					cookGuest.EnterPosition = trans_enter.position;
					cookGuest.WaitPosition = trans_wait.position;
					cookGuest.ExitPosition = trans_exit.position;
				}
				else
				{
					cookGuest.DirectionRight = false;
					cookGuest.EnterPosition = trans_exit.position;
					cookGuest.WaitPosition = trans_wait_r.position;
					cookGuest.ExitPosition = trans_enter.position;
				}
				// Depth is taken before the add, so the first guest gets 2 and the second 3.
				cookGuest.OrderDepth = this.cookGuestList.Count + 2;
				cookGuest.SetGuestState(CookGuest.GuestState.Delay);
				cookGuest.onGuestStateEvent = OnGuestStateEvent;
				this.cookGuestList.Add(cookGuest);
			}
		}
	}

	public void ShowGeustCeremony(bool is_play)
	{
		if (is_play)
		{
			ui_cook_clerk.SetGuestState(CookGuest.GuestState.JumpEvent);
			for (int i = 0; i < cookGuestList.Count; i++)
			{
				cookGuestList[i].SetGuestState(CookGuest.GuestState.JumpEvent);
			}
		}
		else
		{
			// Each one returns to the state it held before the ceremony.
			ui_cook_clerk.SetGuestStatePrev();
			for (int j = 0; j < cookGuestList.Count; j++)
			{
				cookGuestList[j].SetGuestStatePrev();
			}
		}
	}

	public void ShowClerkGreeting(bool is_play)
	{
		if (is_play)
		{
			ui_cook_clerk.SetGuestState(CookGuest.GuestState.GreetingEvent);
		}
		else
		{
			ui_cook_clerk.SetGuestState(CookGuest.GuestState.None);
		}
	}

	private void LoadMenuList()
	{
		if (cookMenuList != null)
		{
			if (cookStoreData != null && cookStoreData.menuDataList != null)
			{
				for (int i = 0; i < cookMenuList.Length; i++)
				{
					UICookMenu uICookMenu = cookMenuList[i];
					// Slots beyond the data are hidden, e.g. 5 slots with 3 menus hide slots 3 and
					// 4; with no data at all every slot is hidden.
					if (i < cookStoreData.menuDataList.Count)
					{
						uICookMenu.SetCookStoreData(cookStoreData.menuDataList[i]);
						uICookMenu.onClickMenu = OnClickMenu;
					}
					else
					{
						uICookMenu.gameObject.SetActive(false);
					}
				}
				return;
			}
			for (int j = 0; j < cookMenuList.Length; j++)
			{
				cookMenuList[j].gameObject.SetActive(false);
			}
		}
	}

	private void SetStoreTitle()
	{
		if (ui_title != null)
		{
			ui_title.text = cookStoreData.Name;
		}
	}

	public void RefreshUIData(bool is_ani = false)
	{
		for (int i = 0; i < cookMenuList.Length; i++)
		{
			cookMenuList[i].RefreshUI(is_ani);
		}
		// The timer is refreshed here only for a cleared store; RefreshStoreTime refreshes it
		// unconditionally.
		if (cookStoreData.IsClear)
		{
			ui_store_time.RefreshUI();
		}
		SetStoreTitle();
	}

	public void RefreshStoreTime()
	{
		ui_store_time.RefreshUI();
	}

	public void OnClickMenu(UICookMenu ui_menu)
	{
		// The clicked menu's position in the data list, found by mid, tells the popup which entry
		// to open on.
		int index = cookStoreData.menuDataList.FindIndex((ExportCookMenu a) => a.mid == ui_menu.cookMenuData.mid);
		bool isForcePurchase = false;
		// In forced-buy mode a click does nothing unless the menu is affordable, unlocked and not
		// yet cleared.
		if (IsForceMenuBuy)
		{
			if (appManager.UserItem.coin >= ui_menu.cookMenuData.FinalCost && ui_menu.cookMenuData.IsUnlock && !ui_menu.cookMenuData.IsClear)
			{
				isForcePurchase = true;
			}
			else
			{
				return;
			}
		}
		UIPopupCookMenuInfo popup = (UIPopupCookMenuInfo)UIPopupBase.Push("ui_popup_cookmenuinfo");
		popup.SetCookMenuDataList(cookStoreData, index, isForcePurchase);
		popup.onAddCookMenu = OnAddCookMenu;
		// Runs when the popup closes; the purchase animation plays only if something was bought
		// and a cleared slot exists.
		popup.onPopupMessage = delegate(UIPopupBase popupBase)
		{
			UIPopupBase.Pop(popupBase);
			if (popup.MenuBuyCount > 0)
			{
				UICookMenu lastClearCookMenu = LastClearCookMenu;
				if (lastClearCookMenu != null)
				{
					StartCoroutine(lastClearCookMenu.MenuBuyCompleteAniamtion(delegate
					{
						RefreshUIData(is_ani: true);
						LoadCookGuest();
						if (onAddStoreMenu != null)
						{
							onAddStoreMenu(this);
						}
					}));
				}
			}
		};
	}

	private void OnAddCookMenu(ExportCookMenu add_menu)
	{
	}

	private void OnGuestStateEvent(CookGuest guest)
	{
		if (guest.state == CookGuest.GuestState.Exit)
		{
			// After removal the remaining guests are renumbered from 2 so depths stay contiguous,
			// then a replacement is scheduled.
			cookGuestList.Remove(guest);
			UnityEngine.Object.Destroy(guest.gameObject);
			for (int i = 0; i < cookGuestList.Count; i++)
			{
				cookGuestList[i].OrderDepth = i + 2;
			}
			LoadCookGuest();
		}
		else if (guest.state == CookGuest.GuestState.Wait)
		{
			// The clerk turns to face the waiting guest and both play the greeting.
			ui_cook_clerk.DirectionRight = !guest.DirectionRight;
			guest.SetAniState(CookGuest.AnimationState.GreetingEvent);
			ui_cook_clerk.SetAniState(CookGuest.AnimationState.GreetingEvent);
		}
	}
}
