/*
 * Shows a cooking store's menus as a horizontal scroll of items, with a detail panel, a purchase
 * button and share buttons for the centered menu. SetCookMenuDataList must run before the popup
 * starts, because OnStart builds one UIPopupCookMenuItem per menu from a hidden template and then
 * centers SelectIndex. SelectIndex is the shared cursor that swipes, arrow buttons,
 * SetCookMenuInfo, purchase and share all read. In forced-buy mode, navigation and cancel are
 * hidden and only the selected item is shown. Buying spends coins, marks the menu cleared, saves,
 * and plays a chef animation on the item before the panel refreshes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class UIPopupCookMenuInfo : UIPopupBase 
{
    Transform                   trans_cache;
    UILabel                     ui_count;
    UILabel                     ui_name;
    UILabel                     ui_price;
    GameObject                  btn_ok_cover;

    UILabel                     ui_text_menu;
	UILabel                     ui_text_info;
    UISprite                    btn_left;
    UISprite                    btn_right;
    UISprite                    btn_ok;
    UISprite                    btn_cancel;
    GameObject                  ui_share_group;

    UIScrollView                ui_scroll;
    UIGrid                      ui_grid;
    GameObject                  prefab_item;
    [SerializeField]
    ExportCookStore             cookStoreData;
    List<UIPopupCookMenuItem>   scrollItemList = new List<UIPopupCookMenuItem>();
    AppManager                  appManager;
    DataManager                 dataManager;

    /// <summary>
    /// Created on the first share, reused for later shares, and destroyed together with the popup
    /// in OnDestoryPopup.
    /// </summary>
    UICookMenuCapture           cookMenuCapture;
    /// <summary>
    /// Remembers which service the pending share targets so the asynchronous result can name it;
    /// ShareResult resets it to NONE.
    /// </summary>
    SHARE_KIND                  shareKind;
    /// <summary>
    /// Seconds between steps of both preparing animations; the value is copied into each item when
    /// it is created, so changing it later does not affect existing items.
    /// </summary>
    public float                preparing_time = 0.5f;

    /// <summary>
    /// True during a forced purchase: hides navigation and cancel, blocks swipes, and makes OK buy
    /// without a confirmation step.
    /// </summary>
    private bool ForceMenuBuy
    { get; set; }

    public int SelectIndex
    { get; private set; }

    ExportCookMenu SelectMenu
    {
        get
        {
            // Returns null when no store has been set.
            if (cookStoreData == null) return null;
            return cookStoreData.menuDataList[SelectIndex];
        }
    }

    /// <summary>
    /// 강제 획득시에 메뉴 획득 횟수
    /// </summary>
    public int MenuBuyCount
    { get; set; }

    public Action<ExportCookMenu> onAddCookMenu;

    /// <summary>
    /// Looks up child widgets by hierarchy path and wires the button handlers; each path must exist
    /// in the prefab, or Find returns null and the following GetComponent call throws.
    /// </summary>
    protected override void OnAwake()
    {
        appManager = UnitySingleton<AppManager>.Instance;
        dataManager = UnitySingleton<DataManager>.Instance;

        trans_cache = transform;
        popupTitle      = trans_cache.Find("ui_title").GetComponent<UILabel>();

        ui_text_menu    = trans_cache.Find("ui_text_menu").GetComponent<UILabel>();
		ui_text_info    = trans_cache.Find("ui_text_info").GetComponent<UILabel>();
        ui_count        = trans_cache.Find("ui_count").GetComponent<UILabel>();
        ui_name         = trans_cache.Find("ui_name").GetComponent<UILabel>();
        ui_price        = trans_cache.Find("btn_ok/ui_price").GetComponent<UILabel>();

        ui_scroll       = trans_cache.Find("ui_content/ui_scroll").GetComponent<UIScrollView>();
        ui_grid         = trans_cache.Find("ui_content/ui_scroll/ui_grid").GetComponent<UIGrid>();

        var ui_touch    = trans_cache.Find("ui_content/ui_touch").gameObject;
        // Swipes come from a separate touch area rather than from the scroll view, and
        // OnPressScrollView turns each release into a one-step page change.
        UIButtonEvent.Get(ui_touch).onPress = OnPressScrollView;

        prefab_item     = trans_cache.Find("ui_content/ui_item").gameObject;
        // The template stays in the hierarchy but hidden, so only its clones appear in the grid.
        prefab_item.SetActive(false);

        btn_left        = trans_cache.Find("ui_content/btn_left").GetComponent<UISprite>();
        btn_right       = trans_cache.Find("ui_content/btn_right").GetComponent<UISprite>();

        btn_cancel      = trans_cache.Find("btn_cancel").GetComponent<UISprite>();
        btn_ok          = trans_cache.Find("btn_ok").GetComponent<UISprite>();

        UIButtonEvent.Get(btn_left.gameObject).onClick    = OnClickBtnLeft;
        UIButtonEvent.Get(btn_right.gameObject).onClick   = OnClickBtnRight;
        UIButtonEvent.Get(btn_ok.gameObject).onClick      = OnClickOk;
        UIButtonEvent.Get(btn_cancel.gameObject).onClick  = OnClickCancel;

        var ui_share_group  = trans_cache.Find("ui_share_group");
        this.ui_share_group = ui_share_group.gameObject;
        UIButtonEvent.Get(ui_share_group.Find("btn_sns1").gameObject).onClick = OnClickBtnShare01;
        UIButtonEvent.Get(ui_share_group.Find("btn_sns2").gameObject).onClick = OnClickBtnShare02;
        UIButtonEvent.Get(ui_share_group.Find("btn_sns3").gameObject).onClick = OnClickBtnShare03;
    }

    /// <summary>
    /// Order matters: ForceMenuBuyCheck and LoadMenuList both read ForceMenuBuy set by
    /// SetCookMenuDataList, and the items must exist before SetScrollCenterItem indexes
    /// scrollItemList.
    /// </summary>
    protected override void OnStart()
    {
        // Moves the coin panel under this popup while it is open; OnCloseComplete hands it back
        // with null.
        AttachTopUI(true);

        ForceMenuBuyCheck();
        LoadMenuList();
        SetTitleText();

        SetScrollCenterItem(SelectIndex, true);
    }

    public override void OnCloseComplete()
    {
       AttachTopUI(false);
    }

    protected override void OnDestoryPopup()
    {
        if (cookMenuCapture != null)
        {
            Destroy(cookMenuCapture.gameObject);
        }
    }

    private void AttachTopUI(bool is_attach)
    {
        TopUI top_ui = FindObjectOfType<TopUI>();
        // Nothing is moved when the scene has no TopUI.
        if (top_ui == null) return;

        if (is_attach)
        {
            top_ui.SwitchCoinPanel(popupRoot.transform);
        }
        else
        {
            top_ui.SwitchCoinPanel(null);
        }
    }

    private void ForceMenuBuyCheck()
    {
        if (ForceMenuBuy == true)
        {
            // Blocks the back key so the forced purchase cannot be dismissed; the completion
            // callback in AddMenuProc re-enables it and shows cancel again.
            IsKeyBackUsed = false;

            btn_left.gameObject.SetActive(false);
            btn_right.gameObject.SetActive(false);
            btn_cancel.gameObject.SetActive(false);
        }
    }

    public void SetCookMenuDataList(ExportCookStore cookstore, int index, bool force_buy = false)
    {
        cookStoreData   = cookstore;
        ForceMenuBuy    = force_buy;

        // Clamps the requested index into the list, e.g. 7 with 5 menus becomes 4 and -2 becomes
        // 0.
        SelectIndex = Mathf.Clamp(index, 0, cookStoreData.menuDataList.Count - 1);
    }

    private void LoadMenuList()
    {
        for (int i = 0; i < cookStoreData.menuDataList.Count; ++i)
        {
            var menu_data   = cookStoreData.menuDataList[i];

            var go_clone    = NGUITools.AddChild(ui_grid.gameObject, prefab_item);

            if (ForceMenuBuy == true)
            {
                // In forced mode only the selected menu's clone is active, so the scroll offers
                // nothing else.
                go_clone.SetActive(SelectIndex == i);
            }
            else
            {
                go_clone.SetActive(true);
            }

            var item    = go_clone.AddComponent<UIPopupCookMenuItem>();
            item.SetMenuState(menu_data);
            // Set before the item's Start calls RefreshUI, so its dot animation uses this
            // interval.
            item.preparing_time = preparing_time;
            scrollItemList.Add(item);
        }

        // Lays out the grid once, after all clones have been added.
        ui_grid.Reposition();
    }

    private void SetTitleText()
    {
        string text = null;

        if (cookStoreData != null)
        {
            text    = cookStoreData.Name;
        }

        PopupTitle  = text;
    }

    /// <summary>
    /// Fills the panel for menuDataList[index] and picks one of three states: cleared shows the
    /// description and share buttons, unlocked but not cleared shows the OK button, and anything
    /// else shows a fixed message. The count label is 1-based, e.g. index 2 of 5 menus reads 3/5.
    /// </summary>
    private void SetCookMenuInfo(int index, bool refresh_menu = false)
    {
        var menu_data   = cookStoreData.menuDataList[index];

        ui_name.text    = menu_data.Name;
        ui_price.text   = string.Format("{0:N0}", menu_data.FinalCost);
        ui_count.text   = string.Format("[24AC7E]{0}[-][5F5852]/{1}[-]", index + 1, cookStoreData.menuDataList.Count);

        // Stops the preparing text of the previously shown menu before the new state is chosen;
        // this also stops any other coroutine on this popup.
        StopAllCoroutines();

        if (menu_data.IsClear == true)
        {
            ui_share_group.SetActive(true);
            btn_ok.gameObject.SetActive(false);

            ui_text_menu.enabled = false;
            ui_text_info.enabled = true;
            ui_text_info.text    = menu_data.Description;
        }
        else if (menu_data.IsUnlock == true)
        {
            ui_share_group.SetActive(false);
            btn_ok.gameObject.SetActive(true);

            ui_text_menu.enabled = true;
            ui_text_info.enabled = false;

            // The highlighted OK button and completion text appear only in forced mode when the
            // balance covers FinalCost; otherwise the name stays hidden and the preparing text
            // animates.
            if (ForceMenuBuy == true && appManager.UserItem.coin >= menu_data.FinalCost)
            {
                ui_name.text            = dataManager.GetGameText("menu_chef");
                ui_text_menu.text       = dataManager.GetGameText("menu_add_complete");
                ui_text_menu.color      = Color.white;
                btn_ok.color            = new Color((float)254 / 255, (float)227 / 255, 0f);
                ui_price.color          = new Color((float)244 / 255, (float)121 / 255, (float)3 / 255);
                EnableTweenScale(btn_ok.gameObject, true);
            }
            else
            {
                ui_name.text            = "? ? ?";
                ui_text_menu.color      = new Color((float)85 / 255, (float)211 / 255, (float)168 / 255);
                btn_ok.color            = new Color((float)85 / 255, (float)211 / 255, (float)168 / 255);
                ui_price.color          = new Color((float)36 / 255, (float)172 / 255, (float)126 / 255);
                EnableTweenScale(btn_ok.gameObject, false);
                StartCoroutine(MenuPreparingRoutine());
            }

        }
        else
        {
            ui_share_group.SetActive(false);
            btn_ok.gameObject.SetActive(false);

            ui_name.text         = "? ? ?";
            ui_text_menu.enabled = false;
            ui_text_info.enabled = true;
            ui_text_info.text    = dataManager.GetGameText("can_not_add_menu");
        }

        // check each btn is_enable
        btn_left.alpha  = index <= 0 ? 0.4f : 1f;
        btn_right.alpha = index >= cookStoreData.menuDataList.Count - 1 ? 0.4f : 1f;

        // refresh scroll list item
        if (refresh_menu == true)
        {
            // The item is redrawn only when the caller asks for it with refresh_menu.
            scrollItemList[index].RefreshUI();
        }
    }

    /// <summary>
    /// Enabling starts a ping-pong pulse on the OK button from unit scale to slightly larger in x
    /// and y, 0.2 seconds per leg; disabling only turns off an existing TweenScale on go and leaves
    /// its current scale.
    /// </summary>
    private void EnableTweenScale(GameObject go, bool is_enable)
    {
        if (is_enable)
        {
            var tween   = TweenScale.Begin(btn_ok.gameObject, 0.2f, new Vector3(1.05f, 1.02f));
            tween.from  = Vector3.one;
            tween.style = UITweener.Style.PingPong;
        }
        else
        {
            var tween   = go.GetComponent<TweenScale>();
            if (tween != null) tween.enabled = false;
        }
    }

    /// <summary>
    /// Cycles the preparing text through zero to three trailing dots, one step every preparing_time
    /// seconds, then starts again at zero; it runs until SetCookMenuInfo calls StopAllCoroutines.
    /// </summary>
    IEnumerator MenuPreparingRoutine()
    {
        int index   = 0;

        WaitForSeconds wait = new WaitForSeconds(preparing_time);
        StringBuilder sb    = new StringBuilder();

        while (true)
        {
            if (index > 3)
            {
                index   = 0;
            }

            // Empties the builder so one instance is reused on every step.
            sb.Length   = 0;
            sb.Append(dataManager.GetGameText("menu_preparing"));

            for (int i = 0; i < index; ++i)
            {
                sb.Append(".");
            }

            ui_text_menu.text   = sb.ToString();

            yield return wait;

            ++index;
        }
    }

    /// <summary>
    /// Acts on release: a total drag longer than 10 units (squared length over 100) moves one menu,
    /// dragging left goes to the next and dragging right to the previous.
    /// </summary>
    private void OnPressScrollView(bool is_press)
    {
        // 튜토리얼 상황에선 스크롤을 막는다
        if (ForceMenuBuy == true) return;

        if (is_press == false)
        {
            var touch = UICamera.currentTouch;

            // Ignore short drag
            if (touch.totalDelta.sqrMagnitude > 100f)
            {
                PlaySoundBtnClick();

                if (touch.totalDelta.x < 0)
                {
                    SetScrollCenterItem(SelectIndex + 1, false);
                }
                else
                {
                    SetScrollCenterItem(SelectIndex - 1, false);
                }
            }
        }
    }

    private void SetScrollCenterItem(int index, bool immediate)
    {
        // Clamping keeps a move past either end on the end item, e.g. SelectIndex + 1 on the last
        // item selects the last item again.
        SelectIndex = Mathf.Clamp(index, 0, scrollItemList.Count - 1);
        SetCookMenuInfo(SelectIndex, false);

        // The immediate jump is used on open; swipes and arrows use the spring animation instead.
        if (immediate == true)
        {
            UtilityTools.ScrollOnCenter(ui_scroll, scrollItemList[SelectIndex].transform);
        }
        else
        {
            UtilityTools.ScrollOnCenterSpring(ui_scroll, scrollItemList[SelectIndex].transform, 8f);
        }
    }

    private void OnClickBtnLeft()
    {
        PlaySoundBtnClick();
        SetScrollCenterItem(SelectIndex - 1, false);
    }

    private void OnClickBtnRight()
    {
        PlaySoundBtnClick();
        SetScrollCenterItem(SelectIndex + 1, false);
    }

    /// <summary>
    /// Acts only in forced mode and only for a menu that is unlocked and not yet cleared; a
    /// shortfall in coins opens a notice instead of buying.
    /// </summary>
    private void OnClickOk()
    {
        PlaySoundBtnClick();

        if (ForceMenuBuy == false) return;

        var select_menu = cookStoreData.menuDataList[SelectIndex];
        if (select_menu.IsUnlock == true && select_menu.IsClear == false)
        {
            if (appManager.UserItem.coin < select_menu.FinalCost)
            {
                // 재화가 부족합니다.
                UIPopupBase popup   = UIPopupBase.Push(UIPopupPrefab.Ok);
                popup.PopupTitle       = null;
                popup.PopupText    = dataManager.GetGameText("enough_coin");
                // The notice only closes itself, and the popup stays on the same menu.
                popup.onPopupMessage  = (popup_base) =>
                {
                    UIPopupBase.Pop(popup_base);
                    return;
                };
                return;
            }

            if (ForceMenuBuy == true)
            {
                AddMenuProc(select_menu);
            }
            else
            {
                UIPopupBase popup   = UIPopupBase.Push(UIPopupPrefab.OkCancel);
                popup.PopupTitle       = null;
                popup.PopupText    = dataManager.GetGameText("add_menu_check");
                popup.onPopupMessage  = (popup_base) =>
                {
                    UIPopupBase.Pop(popup_base);
                    if (popup_base.popupParam.msg == UIPopupMsg.Ok)
                    {
                        AddMenuProc(select_menu);
                    }
                    return;
                };
            }
        }
    }

    private void OnClickCancel()
    {
        PlaySoundBtnClick();

        OnPopupCancel();
    }

    private void OnClickBtnShare01()
    {
        PlaySoundBtnClick();
        ScreenShotShare(SHARE_KIND.TWITTER);
    }

    private void OnClickBtnShare02()
    {
        PlaySoundBtnClick();
        ScreenShotShare(SHARE_KIND.FACEBOOK);
    }

    private void OnClickBtnShare03()
    {
        PlaySoundBtnClick();
        ScreenShotShare(SHARE_KIND.INSTA);
    }

    /// <summary>
    /// Fills the capture object with the selected menu and, once its capture finishes, passes the
    /// image to the share call matching shareKind.
    /// </summary>
    private void ScreenShotShare(SHARE_KIND _shard)
    {
        shareKind = _shard;

        if (cookMenuCapture == null)
		{
            GameObject cloned = ResourceHelper.LoadAssetPrefab("Prefab/CookingTown/ui_cookmenu_capture");

            cookMenuCapture = NGUITools.AddChild(trans_cache.gameObject, cloned).GetComponent<UICookMenuCapture>();
            cookMenuCapture.name = cloned.name;
            // Placed at a fixed offset to the left of the popup while it renders.
            cookMenuCapture.transform.localPosition = new Vector3(-1920f, 0f);

        }

        cookMenuCapture.gameObject.SetActive(true);
        var select_menu = cookStoreData.menuDataList[SelectIndex];
        cookMenuCapture.SetMenuInfo(select_menu);

        cookMenuCapture.ScreenCapture(() =>
        {
            // shareKind is read when the capture completes, not when it was requested, so another
            // share click before then changes the target.
            switch(shareKind)
            {
                case SHARE_KIND.TWITTER:
                    UnitySingleton<ShareManager>.Instance.TwitterShare(UnitySingleton<DataManager>.Instance.GetGameText("app_name"), "#solitairecookingtower", cookMenuCapture.capture,
                                                                       ShareResult, SHARE_CALL.MENU);
                    break;

                case SHARE_KIND.FACEBOOK:
                    UnitySingleton<ShareManager>.Instance.FacebookShare(UnitySingleton<DataManager>.Instance.GetGameText("app_name"), "#solitairecookingtower", cookMenuCapture.capture,
                                                                        ShareResult, SHARE_CALL.MENU);
                    break;

                case SHARE_KIND.INSTA:
                    UnitySingleton<ShareManager>.Instance.InstarShare(cookMenuCapture.capture, "#solitairecookingtower", ShareResult, SHARE_CALL.MENU);
                    break;
            }
        });
    }

    // 0 : 성공, 1 : 앱 미설치, 
    private void ShareResult(bool success, int code)
    {
        // Only a failure with code 1 shows the notice, which formats the chosen service's name
        // into the installshareapp text; every result, success or failure, then hides the capture
        // and clears shareKind.
        if(success == false && code == 1)
        {
            string app_name = string.Empty;
            switch (shareKind)
            {
                case SHARE_KIND.TWITTER:
                    app_name = string.Format(dataManager.GetGameText("installshareapp"), dataManager.GetGameText("twitter"));
                    break;
                case SHARE_KIND.FACEBOOK:
                    app_name = string.Format(dataManager.GetGameText("installshareapp"), dataManager.GetGameText("facebook"));
                    break;
                case SHARE_KIND.INSTA:
                    app_name = string.Format(dataManager.GetGameText("installshareapp"), dataManager.GetGameText("instagram"));
                    break;
            }

            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = dataManager.GetGameText("notice");
            popup.PopupText = app_name;
            popup.onPopupMessage = (popup_base) =>
            {
                UIPopupBase.Pop(popup_base);
                return;
            };
        }

        cookMenuCapture.gameObject.SetActive(false);
        shareKind = SHARE_KIND.NONE;
    }

    /// <summary>
    /// Checks funds again, so it does nothing when the balance falls short. The order is: count the
    /// purchase, suppress tower messages, spend coins, record the clear and save, restore the flag,
    /// refresh later items, play a sound, then animate.
    /// </summary>
    private void AddMenuProc(ExportCookMenu select_menu)
    {
        if (select_menu == null) return;

        if (appManager.UserItem.coin < select_menu.FinalCost) return;

        ++MenuBuyCount;

        // Saves the tower's IsAppMessage so it can be restored after the save below.
        bool is_message  = true;
        var tower_ui    = UICookingTower.Instance;
        if (tower_ui != null)
        {
            is_message = tower_ui.IsAppMessage;
            tower_ui.IsAppMessage = false;
        }

        var coin_prev   = appManager.UserItem.coin;
        var coin_next   = coin_prev - select_menu.FinalCost;
        // The old and new balances are computed before SetCoinAdd changes the coins, e.g. 1000
        // coins and a cost of 300 animate the top bar from 1000 to 700.
        UnitySingleton<TopUI>.Instance.RefreshCoinLerp(coin_prev, coin_next);
        appManager.SetCoinAdd(-select_menu.FinalCost);

        appManager.UserCook.AddMenuClear(select_menu.mid);
        // Marks the in-memory menu as cleared as well as the saved user data, so the panel and
        // items read the new state without reloading.
        select_menu.IsClear = true;
        appManager.UserInfoSave();
        // The menu id is cast straight to the event enum, so event values must line up with menu
        // ids.
        UnitySingleton<AdjustManager>.Instance.SendEvent((ADJUST_EVENT)select_menu.mid);

        if (tower_ui != null)
        {
            tower_ui.IsAppMessage = is_message;
        }

        // Items after the selected one are redrawn because their dot animation depends on the coin
        // balance, which has just dropped; the bought item is updated by its chef animation.
        for (int i = SelectIndex + 1; i < scrollItemList.Count; ++i)
        {
            scrollItemList[i].RefreshUI();
        }

        // Plays the store-opening sound when this purchase completes the store, otherwise the menu
        // sound.
        if(cookStoreData.IsClear)
           UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESTAURANT_OPEN);
        else
           UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.MENU_OPEN);

        // Runs after the chef animation: the back key and cancel return and the panel switches to
        // the cleared state.
        BuyCompleteAnimation(new Action(()=>{
            IsKeyBackUsed = true;
            btn_cancel.gameObject.SetActive(true);

            SetCookMenuInfo(SelectIndex, false);
        }));

    }

    /// <summary>
    /// Hides the OK button at once so it cannot be pressed again during the animation, then hands
    /// onComplete to the selected item.
    /// </summary>
    public void BuyCompleteAnimation(Action onComplete)
    {
        EnableTweenScale(btn_ok.gameObject, false);
        btn_ok.gameObject.SetActive(false);

        var item = scrollItemList[SelectIndex];
        item.DoBuyChefAniamtion(onComplete);
    }

    /// <summary>
    /// One scroll entry: shows the menu sprite when cleared, a lock otherwise, dots while an
    /// unlocked menu is unaffordable, and the chef animation after a purchase.
    /// </summary>
    public class UIPopupCookMenuItem : MonoBehaviour
    {
        public Transform            trans_cache;

        UISprite                    ui_menu;
        UISprite                    ui_new;
        UISprite                    ui_lock;
        GameObject                  ui_effect;
        GameObject                  ui_chef;
        UISprite[]                  ui_dot_list;

        Animator                    menu_animator;
        Animator                    chef_animator;

        /// <summary>
        /// IsClear as it was when SetMenuState ran; RefreshUI shows the new badge only for menus
        /// that were cleared after that point.
        /// </summary>
        bool                        is_clear_prev = false;
        ExportCookMenu              cookMenuData;

        Coroutine                   dotRoutine;
        Coroutine                   doChefRoutine;
        public float                preparing_time = 0.5f;

        void Awake()
        {
            trans_cache         = transform;
            ui_menu             = trans_cache.Find("ui_menu").GetComponent<UISprite>();
            ui_new              = trans_cache.Find("ui_new").GetComponent<UISprite>();
            ui_lock             = trans_cache.Find("ui_lock").GetComponent<UISprite>();
            ui_effect           = trans_cache.Find("ui_menu/ui_effect").gameObject;
            ui_chef             = trans_cache.Find("ui_chef").gameObject;

            // Dot sprites in hierarchy order; DotCountRoutine lights them from the first one
            // onward.
            ui_dot_list = trans_cache.Find("dot").GetComponentsInChildren<UISprite>();

            menu_animator       = ui_menu.GetComponent<Animator>();
            chef_animator       = ui_chef.GetComponent<Animator>();

            ui_effect.SetActive(false);

            // Raises every chef sprite's depth by 10 so the chef draws above the item's other
            // widgets.
            SetChefDepth();
        }

        /// <summary>
        /// RefreshUI runs here rather than in Awake because SetMenuState is called after
        /// AddComponent has already run Awake.
        /// </summary>
        void Start()
        {
            RefreshUI();        
        }

        public void SetMenuState(ExportCookMenu menuData)
        {
            cookMenuData        = menuData;
            is_clear_prev       = cookMenuData.IsClear;
        }

        private void SetChefDepth()
        {
            var sprite_list = ui_chef.GetComponentsInChildren<UI2DSprite>();

            for (int i = 0; i < sprite_list.Length; ++i)
            {
                sprite_list[i].depth = sprite_list[i].depth + 10;
            }
        }

        /// <summary>
        /// Resets the animators, coroutines and dots, then shows one of three states; it returns
        /// early when no data is set or Awake has not yet found the widgets.
        /// </summary>
        public void RefreshUI()
        {
            if (cookMenuData == null || ui_menu == null) return;

            ui_menu.spriteName  = cookMenuData.res_detail;
            ui_menu.MakePixelPerfect();

            menu_animator.enabled = false;
            chef_animator.enabled = false;

            if (dotRoutine != null)
            {
                StopCoroutine(dotRoutine);
            }

            if (doChefRoutine != null)
            {
                StopCoroutine(doChefRoutine);
            }

            if(ui_dot_list != null)
            {
                for (int i = 0; i < ui_dot_list.Length; ++i)
                {
                    ui_dot_list[i].enabled = false;
                }
            }
            
            if (cookMenuData.IsClear == true)
            {
                ui_new.enabled          = !is_clear_prev;
                ui_lock.gameObject.SetActive(false);
                ui_menu.enabled         = true;

                ui_chef.SetActive(false);
                ui_menu.alpha           = 1f;
            }
            else if (cookMenuData.IsUnlock == true)
            {
                ui_new.enabled          = false;
                ui_menu.enabled         = false;
                ui_lock.gameObject.SetActive(true);
                ui_chef.SetActive(false);

                // The dots run only while the menu is unlocked and the balance is below FinalCost.
                if(UnitySingleton<AppManager>.Instance.UserItem.coin < cookMenuData.FinalCost)
                {
                    dotRoutine = StartCoroutine(DotCountRoutine());
                }
            }
            else
            {
                ui_new.enabled          = false;
                ui_menu.enabled         = false;
                ui_lock.gameObject.SetActive(true);
                ui_chef.SetActive(false);
            }
        }

        /// <summary>
        /// Restarts the animation when one is already running, so the stopped run's onComplete
        /// never fires.
        /// </summary>
        public void DoBuyChefAniamtion(Action onComplete)
        {
            if (doChefRoutine != null)
            {
                StopCoroutine(doChefRoutine);
            }

            doChefRoutine = StartCoroutine(DoChefAnimationRoutine(onComplete));
        }

        /// <summary>
        /// Shows the chef for 2 seconds, plays the exit and waits its length, hides the chef,
        /// reveals the food with the new badge and effect, and finally calls onComplete.
        /// </summary>
        IEnumerator DoChefAnimationRoutine(Action onComplete)
        {
            ui_chef.SetActive(true);
            ui_lock.gameObject.SetActive(false);
            chef_animator.enabled = true;
            chef_animator.Play("Haha_in");
            yield return new WaitForSeconds(2f);
            chef_animator.Play("Haha_Out");

            // Play takes effect on the next update, so without this frame the length of the
            // previous state would be read.
            yield return null;

            var ani_info = chef_animator.GetCurrentAnimatorStateInfo(0);

            yield return new WaitForSeconds(ani_info.length);

            ui_chef.SetActive(false);

            // Clear Animation
            menu_animator.enabled = true;
            menu_animator.Rebind();
            menu_animator.Play("Food_in");
            ui_new.enabled = true;
            ui_menu.enabled = true;
            ui_menu.alpha = 1f;
            ui_effect.SetActive(true);

            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.STAR_INSERT, 1f);

            if (onComplete != null) onComplete();
        }

        /// <summary>
        /// index runs from 0 to the dot count inclusive and then wraps; with 3 dots the lit count
        /// goes 0, 1, 2, 3, 0, one step every preparing_time seconds.
        /// </summary>
        private IEnumerator DotCountRoutine()
        {
            if (ui_dot_list == null) yield break;

            int index = 0;
            WaitForSeconds wait = new WaitForSeconds(preparing_time);

            while(true)
            {
                if(index > ui_dot_list.Length)
                {
                    index = 0;
                }

                for(int i = 0; i < index; ++i)
                {
                    ui_dot_list[i].enabled = true;
                }

                for(int i = index; i < ui_dot_list.Length; ++i)
                {
                    ui_dot_list[i].enabled = false;
                }

                yield return wait;

                ++index;
            }
        }
    }
}
