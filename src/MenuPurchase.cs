/*
 * Drives two overlay panels: a menu panel whose title, content, chef and button slide in and out
 * in staggered steps, and a restaurant panel that announces an opened, cleared or empty store with
 * a freshly spawned clerk. MenuPurchaseInit must run first, since it caches the child objects,
 * wires both OK buttons and hides everything. Play enters through AppInstallRestaurantOpen or
 * MenuPurchaseOpen, and each hides other game UI before starting a coroutine. The menu button then
 * either closes to the lobby or swaps to the restaurant-clear panel. The shared flag
 * _canMenuPurchaseBtn blocks clicks while animations run, and _isFirst and _isAppInstallFirstOpen
 * choose what the restaurant button does next.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most fields are assigned only in MenuPurchaseInit and stay null until it runs; _resChefAni is
/// assigned only by the restaurant coroutines.
/// </summary>
public class MenuPurchase : UnitySingleton<MenuPurchase>
{
    // MENU
    StageManager _stageManager = null;

    GameObject _menuObj = null;

    GameObject _titleObj = null;
    GameObject _contentObj = null;
    GameObject _chefObj = null;
    /// <summary>
    /// ChefHead child stays inactive until the chef slide-in has run for 0.1 s, and it is switched
    /// off again on close.
    /// </summary>
    GameObject _chefAnimator = null;
    GameObject _menuBtnObj = null;
    GameObject _menuOkBtn = null;

    /// <summary>
    /// Each Animation plays the _aniNames[0] clip on show and the _aniNames[1] clip on hide; the
    /// close coroutines wait on the button's clip to know the slide-out has finished.
    /// </summary>
    Animation _titleAni = null;
    Animation _contentAni = null;
    Animation _chefAni = null;
    Animation _menuBtnAni = null;

    GameObject _restaurantObj = null;

    GameObject _resTitleObj = null;
    GameObject _resContentObj = null;
    GameObject _resChefObj = null;
    GameObject _resMenuBtnObj = null;

    UILabel _resMenuBtnLabel = null;
    UILabel _resTitleLabel = null;
    UILabel _resContentLabel = null;

    GameObject _restaurantOkBtn = null;

    Animation _resTitleAni = null;
    Animation _resContentAni = null;
    /// <summary>
    /// MenuPurchaseInit does not look this one up; it is the Animation added to the clerk prefab
    /// instance spawned for each restaurant showing, so destroying its GameObject removes that
    /// clerk.
    /// </summary>
    Animation _resChefAni = null;
    Animation _resMenuBtnAni = null;

    // BTN CONTROL
    bool _canMenuPurchaseBtn = false;

    // PARTICLE
    IEnumerator _effectParticleProc = null;

    /// <summary>
    /// Set by MenuPurchaseOpen and cleared by the first restaurant button click, which shows the
    /// reward popup; while it is false and the install flag is off, the restaurant button goes
    /// straight to NewRestaurantProc.
    /// </summary>
    bool _isFirst = false;
    /// <summary>
    /// True from AppInstallRestaurantOpen until AppInstallFirstOpenCloseProc starts; while set, a
    /// restaurant button click runs that close coroutine whatever _isFirst holds.
    /// </summary>
    bool _isAppInstallFirstOpen = false;

    // COMMON
    static string[] _aniNames = new string[] { "LeftToCenter", "CenterToRight" };

    /// <summary>
    /// Left empty; setup lives in MenuPurchaseInit, which must be called before any open method
    /// because those use the cached children without null checks.
    /// </summary>
    protected override void Init()
    {
    }

    /// <summary>
    /// Children are found by fixed path names, so if a node is renamed in the hierarchy, Find
    /// returns null and the following .gameObject or GetComponent access throws. Each OK button
    /// gets the click sound handler first and the panel handler second.
    /// </summary>
    public void MenuPurchaseInit()
    {
        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();

        _menuObj = transform.Find("Menu").gameObject;

        _menuOkBtn = _menuObj.transform.Find("BtnObj/Btn").gameObject;
        UIButtonEvent eo = UIButtonEvent.Get(_menuOkBtn);
        eo.AddClickEvent(eo.PlaySoundClick);
        eo.AddClickEvent(OnClickMenuPurchaseBtn);

        _titleObj = _menuObj.transform.Find("TitleObj").gameObject;
        _contentObj = _menuObj.transform.Find("ContentObj").gameObject;
        _chefObj = _menuObj.transform.Find("ChefObj").gameObject;
        _menuBtnObj = _menuObj.transform.Find("BtnObj").gameObject;

        _titleAni = _titleObj.transform.Find("Title").GetComponent<Animation>();
        _contentAni = _contentObj.transform.Find("Content").GetComponent<Animation>();
        _chefAni = _chefObj.transform.Find("Chef").GetComponent<Animation>();
        _menuBtnAni = _menuBtnObj.transform.Find("Btn").GetComponent<Animation>();

        // Hidden here and shown only at the end of MenuPurchaseOpenProc.
        _chefAnimator = _chefObj.transform.Find("Chef/ChefHead").gameObject;
        _chefAnimator.SetActive(false);

        _restaurantObj = transform.Find("restaurant").gameObject;

        _resTitleObj = _restaurantObj.transform.Find("TitleObj").gameObject;
        _resContentObj = _restaurantObj.transform.Find("ContentObj").gameObject;
        _resChefObj = _restaurantObj.transform.Find("ChefObj").gameObject;
        _resMenuBtnObj = _restaurantObj.transform.Find("BtnObj").gameObject;

        _restaurantOkBtn = _resMenuBtnObj.transform.Find("Btn").gameObject;
        _resMenuBtnLabel = _restaurantOkBtn.transform.Find("Label").GetComponent<UILabel>();
        _resTitleLabel = _resTitleObj.transform.Find("Title").GetComponent<UILabel>();
        _resContentLabel = _resContentObj.transform.Find("Content").GetComponent<UILabel>();

        eo = UIButtonEvent.Get(_restaurantOkBtn);
        eo.AddClickEvent(eo.PlaySoundClick);
        eo.AddClickEvent(OnClickRestaurantBtn);

        _resTitleAni = _resTitleObj.transform.Find("Title").GetComponent<Animation>();
        _resContentAni = _resContentObj.transform.Find("Content").GetComponent<Animation>();
        _resMenuBtnAni = _resMenuBtnObj.transform.Find("Btn").GetComponent<Animation>();
        
        // OFF
        _titleObj.SetActive(false);
        // Children are switched off before their parents so that each open coroutine can
        // reactivate pieces one at a time as they slide in.
        _contentObj.SetActive(false);
        _chefObj.SetActive(false);
        _menuBtnObj.SetActive(false);
        _menuObj.SetActive(false);
        _resTitleObj.SetActive(false);
        _resContentObj.SetActive(false);
        _resChefObj.SetActive(false);
        _resMenuBtnObj.SetActive(false);
        _restaurantObj.SetActive(false);
    }

    /// <summary>
    /// Both click handlers read this gate. The open methods and the click handlers set it false at
    /// their start. The restaurant sequences set it true only after the button's slide-in clip
    /// stops, so a tap during an animation is ignored.
    /// </summary>
    public void SetCanBtnClick(bool value)
    {
        _canMenuPurchaseBtn = value;
    }

    /// <summary>
    /// First-install entry point. The flag set below makes the next restaurant click run
    /// AppInstallFirstOpenCloseProc, and the UI hidden here is brought back only by that coroutine.
    /// </summary>
    public void AppInstallRestaurantOpen()
    {
        UnitySingleton<TopUI>.Instance.MenuPurchaseProcConfigBtnSwitch(false);

        // 게임 시작 미션 데이터 셋팅
        UnitySingleton<AppManager>.Instance.UserDailyMission.InitDailyMission();
        UnitySingleton<AppManager>.Instance.SetFirstDailyMissionCall(true);

        _isAppInstallFirstOpen = true;

        SetCanBtnClick(false);
        UnitySingleton<BotUI>.Instance.MenuProc(false);
        UnitySingleton<CardManager>.Instance.MenuProc(false, 10.0f);
        UnitySingleton<IngameUIController>.Instance.MenuProc(false, 10.0f);
        UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

        StartCoroutine(AppInstallRestaurantOpenProc());
    }

    /// <summary>
    /// Shows the restaurant panel for the store the tower currently displays. Each 0.1 s wait adds
    /// up Time.deltaTime and always lasts at least one frame; at a steady 0.033 s per frame it ends
    /// on the fourth frame (0.099, then 0.132).
    /// </summary>
    IEnumerator AppInstallRestaurantOpenProc()
    {
        float fs = 0.0f;

        // store_name is the only argument of the title format below; it stays null when there is
        // no tower instance or no current store.
        string store_name = null;
        int store_time = 0;
        int store_recoin = 0;

		UICookingTower ct = UICookingTower.Instance;
		ExportCookStore tower_data = null;

		if (ct != null)
		{
			UICookStore currentStore = ct.CurrentCookeStore;
			if (currentStore != null)
			{
				tower_data = currentStore.cookStoreData;
				store_name = tower_data.Name;
				store_time = tower_data.retime;
				store_recoin = tower_data.restar;
			}
		}

		_restaurantObj.SetActive(true);

        _resTitleObj.SetActive(true);
        _resTitleLabel.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("restaurant_open"), store_name);
        _resTitleAni.Play(_aniNames[0]);

        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resContentObj.SetActive(true);
        _resContentLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("restaurant_open_msg");
        _resContentAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // 애니메이션이 잘못붙는 문제가 있어서 새로 AddComponent 해준다.
        if (_resChefAni != null)
        {
            // Destroying the Animation's GameObject removes the clerk spawned by the previous
            // showing, so earlier clerks do not pile up under ChefObj.
            GameObject.Destroy(_resChefAni.gameObject);
            _resChefAni = null;
        }

        _resChefObj.SetActive(true);

        // This is always true after the block above, so each showing spawns a new clerk from the
        // prefab named by the store's clerk field.
        if (_resChefAni == null)
        {
            GameObject pfChef = GameObject.Instantiate(ResourceHelper.LoadAssetPrefab(string.Format("Prefab/CookingClerk/{0}", tower_data.clerk)));
            // The clerk is parented first, and its local scale and position are reset afterwards,
            // which places it at ChefObj's origin at unit scale.
            pfChef.transform.parent = _resChefObj.transform;
            pfChef.transform.localScale = Vector3.one;
            pfChef.transform.localPosition = Vector3.zero;

            CookGuest guestAnimation = pfChef.GetComponent<CookGuest>();
			if (guestAnimation != null)
			{
				guestAnimation.SetSpeed(1.0f);
				UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.MENUOPEN_YEAH, 1.0f);
				guestAnimation.SetAniState(CookGuest.AnimationState.Greeting);
			}

			_resChefAni = pfChef.AddComponent<Animation>();
        }

        // Both slide clips are copied from the content Animation under the same names, so the
        // clerk moves in step with the content and the close coroutines can later play
        // _aniNames[1] on it.
        _resChefAni.AddClip(_resContentAni.GetClip(_aniNames[0]), _aniNames[0]);
        _resChefAni.AddClip(_resContentAni.GetClip(_aniNames[1]), _aniNames[1]);

        _resChefAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

		// 음식 타워의 시작 지점으로 카메라 이동
		if (ct != null)
		{
			ct.SetCameraMenuZoomIn();
		}

        _resMenuBtnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("startgame");
        _resMenuBtnObj.SetActive(true);
        _resMenuBtnAni.Play(_aniNames[0]);

        // Clicks stay blocked until the startgame button has finished sliding in.
        while (_resMenuBtnAni.isPlaying) { yield return null; }

        SetCanBtnClick(true);
    }

    // OPEN
    public void MenuPurchaseOpen()
    {
        // Daily mission progress is recorded and user data saved as soon as the menu opens, before
        // any part of the panel animates.
        UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(0, 0, 1, 0, 0, 0, 0, 0, 0);
        UnitySingleton<AppManager>.Instance.UserInfoSave();

        UnitySingleton<TopUI>.Instance.MenuPurchaseProcConfigBtnSwitch(false);

        // Arms the reward-popup step for the next restaurant button click.
        _isFirst = true;

        SetCanBtnClick(false);
        UnitySingleton<BotUI>.Instance.MenuProc(false);
        UnitySingleton<CardManager>.Instance.MenuProc(false, 10.0f);
        UnitySingleton<IngameUIController>.Instance.MenuProc(false, 10.0f);
        UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

        StartCoroutine(MenuPurchaseOpenProc());
    }

    /// <summary>
    /// Slides title, content and chef in at 0.1 s intervals. The menu button is shown by
    /// OnNextBtnProc instead, and this coroutine does not re-enable clicks.
    /// </summary>
    IEnumerator MenuPurchaseOpenProc()
    {
        float fs = 0.0f;
        _menuObj.SetActive(true);

        // TITLE ON
        _titleObj.SetActive(true);

        _titleAni.Play(_aniNames[0]);

        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // CONTENT ON
        _contentObj.SetActive(true);

        _contentAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // CHEF ON
        _chefObj.SetActive(true);

        _chefAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _chefAnimator.SetActive(true);
    }

    /// <summary>
    /// Shows the menu OK button. The menu close path waits on this button's clip, so it expects the
    /// button to have been shown.
    /// </summary>
    public void OnNextBtn()
    {
        StartCoroutine(OnNextBtnProc());
    }

    IEnumerator OnNextBtnProc()
    {
        // 버튼 ON
        _menuBtnObj.SetActive(true);
        _menuBtnAni.Play(_aniNames[0]);

        while (_chefAni.isPlaying) { yield return null; }
    }

    /// <summary>
    /// Clear path. After switching the BGM, it waits on MenuPurchaseCloseProc(true), so the menu
    /// slides out without going to the lobby or hiding the guest ceremony. It then shows the
    /// restaurant panel for the last cleared store.
    /// </summary>
    IEnumerator RestaurantOpenProc()
    {
        // 화면 전환 BGM
		UnitySingleton<SoundManager>.Instance.PlayETCBgmFadeSwitch(UnitySingleton<SoundManager>.Instance.GetSoundData(SoundClip.MENUOPEN_3RD.ToString()).clip , true,  1.0f);
		
		yield return StartCoroutine(MenuPurchaseCloseProc(true));

        float fs = 0.0f;

        // All three feed the panel text below and stay null and 0 when there is no tower or no
        // cleared store.
        string store_name = null;
        int store_time = 0;
        int store_recoin = 0;

		UICookingTower ct = UICookingTower.Instance;
		ExportCookStore to_open_tower_data = null;
		if (ct != null)
		{
			UICookStore clearStore = ct.LastClearCookeStore;
			if (clearStore != null)
			{
				to_open_tower_data = clearStore.cookStoreData;
				store_name = to_open_tower_data.Name;
				store_time = to_open_tower_data.retime;
				store_recoin = to_open_tower_data.restar;
			}
		}

        _restaurantObj.SetActive(true);

        _resTitleObj.SetActive(true);
        _resTitleLabel.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("restaurant_clear"), store_name);
        _resTitleAni.Play(_aniNames[0]);

        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resContentObj.SetActive(true);
        // min_coin is formatted with retime as its first argument and restar as its second.
        _resContentLabel.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("min_coin"), store_time, store_recoin);
        _resContentAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // 애니메이션이 잘못붙는 문제가 있어서 새로 AddComponent 해준다.
        if (_resChefAni != null)
        {
            GameObject.Destroy(_resChefAni.gameObject);
            _resChefAni = null;
        }

        _resChefObj.SetActive(true);

        if (_resChefAni == null)
        {
            GameObject pfChef = GameObject.Instantiate(ResourceHelper.LoadAssetPrefab(string.Format("Prefab/CookingClerk/{0}", to_open_tower_data.clerk)));
            pfChef.transform.parent = _resChefObj.transform;
            pfChef.transform.localScale = Vector3.one;
            pfChef.transform.localPosition = Vector3.zero;

            CookGuest guestAnimation = pfChef.GetComponent<CookGuest>();
			if (guestAnimation != null)
			{
				guestAnimation.SetSpeed(1.0f);
				// Here the clerk plays the Jump state, where the open and next-store panels use
				// Greeting.
				guestAnimation.SetAniState(CookGuest.AnimationState.Jump);
			}

			_resChefAni = pfChef.AddComponent<Animation>();
        }

        _resChefAni.AddClip(_resContentAni.GetClip(_aniNames[0]), _aniNames[0]);
        _resChefAni.AddClip(_resContentAni.GetClip(_aniNames[1]), _aniNames[1]);
        _resChefAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        if (ct != null)
        {
            ct.SetCameraMenuZoomIn();
        }
        
        // Any particle loop still running from an earlier clear is stopped before a new one
        // starts, so only one loop spawns effects. The stored enumerator is what NewRestaurantProc
        // stops later.
        if (_effectParticleProc != null)
        {
            StopCoroutine(_effectParticleProc);
            _effectParticleProc = null;
        }

        _effectParticleProc = EffectParticleProc();
        StartCoroutine(_effectParticleProc);

        // The click on this button reaches OnClickRestaurantBtn while _isFirst is still set from
        // MenuPurchaseOpen, so it opens the reward popup.
        _resMenuBtnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("reward");
        _resMenuBtnObj.SetActive(true);
        _resMenuBtnAni.Play(_aniNames[0]);

        while (_resMenuBtnAni.isPlaying) { yield return null; }

        SetCanBtnClick(true);
    }

    // PARTICLE
    IEnumerator EffectParticleProc()
    {
        // Endless loop that spawns one pooled effect every 0.8 s until StopCoroutine is called on
        // the stored enumerator.
        float fs = 0.0f;
        Vector3 pos = Vector3.zero;

        while (true)
        {
            fs = 0.0f;
            // Integer Random.Range excludes its maximum, so x is one of -0.5 to 0.5 and y one of
            // 0.2 to 0.9, in steps of 0.1. For example, rolls of 3 and 7 give (0.3, 0.7, 0).
            pos.x = Random.Range(-5, 6) * 0.1f;
            pos.y = Random.Range(2, 10) * 0.1f;

            // Range(0, 3) returns 0, 1 or 2 with equal odds, one value per pooled effect, so every
            // roll hits a case.
            switch (Random.Range(0, 3))
            {
                case 0: UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.BIG_CARDDIREFF_R).SetPosition(pos); break;
                case 1: UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.BIG_CARDDIREFF_G).SetPosition(pos); break;
                case 2: UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.BIG_CARDDIREFF_B).SetPosition(pos); break;
            }

            while (fs < 0.8f) { fs += Time.deltaTime; yield return null; }
        }
    }

    // BTN EVENT
    void OnClickMenuPurchaseBtn()
    {
        // Returns early while a panel animation runs. The flag is dropped at once, so a second tap
        // cannot start a second coroutine.
        if (!_canMenuPurchaseBtn) return;

        SetCanBtnClick(false);

        bool is_prev_tower_clear = false;

        UICookingTower ct = UICookingTower.Instance;
        if (ct != null)
        {
            UICookStore lastClearStore = ct.LastClearCookeStore;
            if (lastClearStore != null)
            {
                // If the last cleared store's last cleared menu equals the current cleared menu,
                // the clear panel follows. In every other case, including no tower or no cleared
                // store, the menu simply closes to the lobby.
                if (lastClearStore.LastClearCookMenu == ct.CurrentClearCookeMenu)
                {
                    is_prev_tower_clear = true;

                    StartCoroutine(RestaurantOpenProc());
                }
            }
        }

        if (!is_prev_tower_clear)
        {
            StartCoroutine(MenuPurchaseCloseProc(false));
        }
    }

    /// <summary>
    /// true means another panel follows, so the guest ceremony stays shown and the game status is
    /// left alone. false hides the ceremony and sets LOBBY after the slide-out.
    /// </summary>
    IEnumerator MenuPurchaseCloseProc(bool existNext)
    {
        UnitySingleton<TopUI>.Instance.StopMenuPurchaseParticle();
        if (!existNext)
        {
            UICookingTower.Instance.ShowGeustCeremonyAll(false);
        }

        float fs = 0.0f;

        // TITLE OFF
        _titleAni.Play(_aniNames[1]);
        
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }
        
        // CONTENT OFF
        _contentAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // CHEF OFF
        _chefAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // BUTTON OFF
        _menuBtnAni.Play(_aniNames[1]);

        // Objects are deactivated only after the button's slide-out clip ends, so the pieces are
        // not cut off mid-animation.
        while (_menuBtnAni.isPlaying) { yield return null; }

        _menuBtnObj.SetActive(false);
        _titleObj.SetActive(false);
        _contentObj.SetActive(false);
        _chefObj.SetActive(false);
        _menuObj.SetActive(false);
        _chefAnimator.SetActive(false);

        if (!existNext)
        {
            _stageManager.SetGameStatus(GAME_STATUS.LOBBY);
        }
    }

    /// <summary>
    /// Routes by flag. On the install path the panel closes and the game UI is restored. Otherwise
    /// the first click after MenuPurchaseOpen shows the rewards, and later clicks close to the
    /// lobby. After a clear, for example, the reward click leads to RestaurantClearProc, and that
    /// panel's OK click runs NewRestaurantProc.
    /// </summary>
    void OnClickRestaurantBtn()
    {
        if (!_canMenuPurchaseBtn) return;

        SetCanBtnClick(false);

        if(!_isAppInstallFirstOpen)
        {
            if (_isFirst)
            {
                ClearRestaurantRewardPopup();
                // Cleared right after the popup is pushed, so the OK click on the following
                // next-store panel takes the NewRestaurantProc branch.
                _isFirst = false;
            }
            else
            {
                StartCoroutine(NewRestaurantProc());
            }
        }
        else
        {
            StartCoroutine(AppInstallFirstOpenCloseProc());
        }
    }
    // restaurant_clear 닫기버튼 누르기전에 보상획득 팝업 세팅
    void ClearRestaurantRewardPopup()
    {
        // Rewards come from the reward rows grouped under the last cleared store's sid, and rows
        // of other item types are skipped. With no cleared store or no rows, the popup receives an
        // empty CRecieveItem.
        CRecieveItem myList = new CRecieveItem();

        UICookingTower ct = UICookingTower.Instance;
        UICookStore lastClearStore = ct.LastClearCookeStore;        
        if (lastClearStore != null)
        {
            List<ExportCookReward> list = UnitySingleton<DataManager>.Instance.GetCookRewardByGroup(lastClearStore.cookStoreData.sid);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var tempTable = list[i];
                    switch (tempTable.item)
                    {
                        case ExportCookReward.ItemType.Hint:
                            myList.SetHint(tempTable.count);
                            break;
                        case ExportCookReward.ItemType.Undo:
                            myList.SetUndo(tempTable.count);
                            break;
                        case ExportCookReward.ItemType.Shuffle:
                            myList.SetShuffle(tempTable.count);
                            break;
                        case ExportCookReward.ItemType.Star:
                            myList.SetStar(tempTable.count);
                            break;
                    }
                }
            }
        }

        UIPopupPushMessage popup = (UIPopupPushMessage)UIPopupBase.Push("ui_popup_pushmessage");
        popup.IsKeyBackUsed = false;
        popup.Init(myList);
        // Rewards are granted only inside this callback, not when the popup is pushed.
        popup.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);

            AppManager am = UnitySingleton<AppManager>.Instance;
            // Only positive amounts are applied. Each item grant is followed by a BotUI refresh of
            // that count, and stars go through SetStarAdd with true. One save covers all of them
            // before the next-store sequence starts.
            if (myList._hint > 0)
            {
                am.SetHintItem(myList._hint);
                UnitySingleton<BotUI>.Instance.SetHint();
            }
            if (myList._undo > 0)
            {
                am.SetUndoItem(myList._undo);
                UnitySingleton<BotUI>.Instance.SetUndo();
            }
            if (myList._shuffle > 0)
            {
                am.SetShuffleItem(myList._shuffle);
                UnitySingleton<BotUI>.Instance.SetShuffle();
            }
            if (myList._star > 0)
            {
                am.SetStarAdd(myList._star, true);
            }
            am.UserInfoSave();

            StartCoroutine(RestaurantClearProc());
        };
    }

    /// <summary>
    /// Slides the clear panel out and pauses 1 s. It then reuses the same panel for either the next
    /// store or, when IsExistNextRestaurant is false, the empty message. Clicks reopen once the OK
    /// button finishes sliding in.
    /// </summary>
    IEnumerator RestaurantClearProc()
    {
        float fs = 0.0f;

        _resTitleAni.Play(_aniNames[1]);

        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resContentAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resChefAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resMenuBtnAni.Play(_aniNames[1]);

        while (_resMenuBtnAni.isPlaying) { yield return null; }

        _resMenuBtnObj.SetActive(false);
        _resTitleObj.SetActive(false);
        _resContentObj.SetActive(false);
        _resChefObj.SetActive(false);
        _restaurantObj.SetActive(false);

        string tower_open_title = null;
        string tower_open_text = null;

        UICookingTower ct = UICookingTower.Instance;
        // In both branches, the clerk spawned below comes from the current store's data.
        ExportCookStore to_open_tower_data = ct.CurrentCookeStore.cookStoreData;

        if (ct.IsExistNextRestaurant)
        {
            tower_open_title = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("restaurant_open"), to_open_tower_data.Name);
            tower_open_text = UnitySingleton<DataManager>.Instance.GetGameText("restaurant_open_msg");

            // Started with an empty callback and not awaited, so the store-open animation plays
            // during the 1 s pause below.
            StartCoroutine(ct.NewStoreOpenAnimation( () => { } ));
        }
        else
        {
            tower_open_title = UnitySingleton<DataManager>.Instance.GetGameText("restaurant_empty");
            tower_open_text = UnitySingleton<DataManager>.Instance.GetGameText("restaurant_empty_msg");
        }

        fs = 0.0f;
        while (fs < 1.0f) { fs += Time.deltaTime; yield return null; }

        _restaurantObj.SetActive(true);

        _resTitleObj.SetActive(true);
        _resTitleLabel.text = tower_open_title;
        _resTitleAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resContentObj.SetActive(true);
        _resContentLabel.text = tower_open_text;
        _resContentAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // 애니메이션이 잘못붙는 문제가 있어서 새로 AddComponent 해준다.
        if (_resChefAni != null)
        {
            GameObject.Destroy(_resChefAni.gameObject);
            _resChefAni = null;
        }

        _resChefObj.SetActive(true);

        if (_resChefAni == null)
        {
            GameObject pfChef = GameObject.Instantiate(ResourceHelper.LoadAssetPrefab(string.Format("Prefab/CookingClerk/{0}", to_open_tower_data.clerk)));
            pfChef.transform.parent = _resChefObj.transform;
            pfChef.transform.localScale = Vector3.one;
            pfChef.transform.localPosition = Vector3.zero;

            CookGuest guestAnimation = pfChef.GetComponent<CookGuest>();
            if (guestAnimation != null)
            {
                guestAnimation.SetSpeed(1.0f);
                guestAnimation.SetAniState(CookGuest.AnimationState.Greeting);
            }

            _resChefAni = pfChef.AddComponent<Animation>();
        }

        _resChefAni.AddClip(_resContentAni.GetClip(_aniNames[0]), _aniNames[0]);
        _resChefAni.AddClip(_resContentAni.GetClip(_aniNames[1]), _aniNames[1]);
        _resChefAni.Play(_aniNames[0]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        // The next click arrives with _isFirst already false, so it runs NewRestaurantProc.
        _resMenuBtnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("ok");
        _resMenuBtnObj.SetActive(true);
        _resMenuBtnAni.Play(_aniNames[0]);

        while (_resMenuBtnAni.isPlaying) { yield return null; }

        SetCanBtnClick(true);
    }

    /// <summary>
    /// Final close. It hides the guest ceremony, slides the restaurant panel out, stops the
    /// particle loop that RestaurantOpenProc started, and returns to the lobby. That loop keeps
    /// spawning through the reward popup and the next-store panel until this point.
    /// </summary>
    IEnumerator NewRestaurantProc()
    {
        float fs = 0.0f;

        UICookingTower.Instance.ShowGeustCeremonyAll(false);

        _resTitleAni.Play(_aniNames[1]);

        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resContentAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resChefAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resMenuBtnAni.Play(_aniNames[1]);

        while (_resMenuBtnAni.isPlaying) { yield return null; }

        _resMenuBtnObj.SetActive(false);
        _resTitleObj.SetActive(false);
        _resContentObj.SetActive(false);
        _resChefObj.SetActive(false);
        _restaurantObj.SetActive(false);

        StopCoroutine(_effectParticleProc);
        _effectParticleProc = null;

        _stageManager.SetGameStatus(GAME_STATUS.LOBBY);
    }

    /// <summary>
    /// Install-path close. It clears _isAppInstallFirstOpen first, so later restaurant clicks use
    /// the _isFirst branches, and then slides the panel out. It then brings back the UI hidden by
    /// AppInstallRestaurantOpen, starts a social sign-in with an empty callback, hides the card
    /// drop-down and turns off tower touch. It neither sets the game status nor re-enables clicks.
    /// </summary>
    IEnumerator AppInstallFirstOpenCloseProc()
    {
        _isAppInstallFirstOpen = false;

        float fs = 0.0f;

        UICookingTower.Instance.ShowGeustCeremonyAll(false);

        _resTitleAni.Play(_aniNames[1]);

        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resContentAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resChefAni.Play(_aniNames[1]);

        fs = 0.0f;
        while (fs < 0.1f) { fs += Time.deltaTime; yield return null; }

        _resMenuBtnAni.Play(_aniNames[1]);

        while (_resMenuBtnAni.isPlaying) { yield return null; }

        _resMenuBtnObj.SetActive(false);
        _resTitleObj.SetActive(false);
        _resContentObj.SetActive(false);
        _resChefObj.SetActive(false);
        _restaurantObj.SetActive(false);

        UnitySingleton<BotUI>.Instance.MenuProc(true);
        UnitySingleton<CardManager>.Instance.MenuProc(true, 10.0f);
        UnitySingleton<IngameUIController>.Instance.MenuProc(true, 10.0f);
        UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
        UnitySingleton<SocialManager>.Instance.SignIn((isSuccess) => { });
        UnitySingleton<CardManager>.Instance.DropDownHide();

		UICookingTower cookingTower = UICookingTower.Instance;
		if (cookingTower != null)
        {
            cookingTower.IsEnableTouch = false;
        }
    }
}
