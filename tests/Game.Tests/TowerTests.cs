using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J19-J23: records, menu purchase and restaurant clear, timed stars, tower browsing, tower screenshot.</summary>
public class TowerTests
{
    const string Tower = "UI Root/ui_cookingtower";
    const string Store1 = Tower + "/ui_content/ui_grid_view/ui_cookstore_1(Clone)";
    // A returning player's lobby opens the daily mission board first; it blocks the lobby until closed.
    const string CloseMission = "click \"UI Root/ui_popup_mission/Bg/btn_close\"";
    const string PushReward = "click \"UI Root/ui_popup_pushmessage/Bg/btn_reward\"";

    static void Clear(AppManager app, params int[] mids)
    {
        foreach (int mid in mids) app.UserCook.AddMenuClear(mid);
        DataManager.Instance.CookUserDataApply(app.UserCook); // as a load of that save does
    }

    static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    [Fact]
    public void RecordShowsStatsFromPlayAndRankingSignsIn()
    {
        GameRun.StartInLobby(app =>
        {
            for (int i = 0; i < 8; i++) app.SetTotalGameCount();
            app.UserPlay.playCountGraph[2].count = 5;
            app.SetGameRecord(40, false);
            app.SetGameRecord(90, true);
            app.SetGameRecord(150, true);
            app.SetGameRecord(3700, true);
            app.SetBestCoinCount(250);
            app.SetWinningStreak(2);
            GameRun.Do("net off"); // the lobby's sign-in fails
        });
        Assert.False(SocialManager.Instance.IsLogin);

        string shown = GameRun.Do(CloseMission, "wait 1", "click \"UI Root/BotUI/LobbyIcons/Record\"", "frames 1",
            "click \"UI Root/ui_popup_record/Bg/Twitter\"", "frames 2");
        Assert.Equal("ui_popup_record", GameRun.Popup); // share waits for the graph animation
        shown += GameRun.Do("wait 2", "tree \"UI Root/ui_popup_record/Bg\"");
        Assert.Contains("Rate\n      Value \"37.5%\"", shown);
        Assert.Contains("WinningStreak\n      Value \"2\"", shown);
        Assert.Contains("TotalGameCount\n      Value \"8\"", shown);
        Assert.Contains("WinGameCount\n      Value \"3\"", shown);
        Assert.Contains("BestCoinCount\n      Value \"250\"", shown);
        Assert.Contains("TotalGameTime\n      Value \"1h6m20s\"", shown);
        Assert.Contains("BestWinTime\n      Value \"1m30s\"", shown);
        Assert.Contains("AvgWinTime\n      Value \"21m53s\"", shown);
        string graph = "UI Root/ui_popup_record/Bg/Graph/";
        Assert.Equal("8", Label(graph + "6/Bubble/Label"));
        Assert.Equal(DateTime.Now.ToString("MM.dd"), Label(graph + "6/Label"));
        Assert.Equal("5", Label(graph + "4/Bubble/Label"));
        Assert.Equal(130, GameObject.Find(graph + "6/Graph").GetComponent<UISprite>().height);
        Assert.Equal(81, GameObject.Find(graph + "4/Graph").GetComponent<UISprite>().height);
        Assert.Equal(0, GameObject.Find(graph + "5/Graph").GetComponent<UISprite>().height);

        GameRun.Do("net on", "click \"UI Root/ui_popup_record/Bg/Ranking\"", "wait 1");
        Assert.True(SocialManager.Instance.IsLogin);

        Assert.Contains("ui_text \"Please install Twitter.\"",
            GameRun.Do("click \"UI Root/ui_popup_record/Bg/Twitter\"", "wait 1", "tree \"UI Root/ui_popup_common\""));
    }

    // A round left through the New-game menu is a game played, not a win.
    [Fact]
    public void AnAbandonedRoundLeavesTheWinCountAlone()
    {
        GameRun.StartInLobby();
        GameRun.Do(CloseMission, "wait 1", "click \"UI Root/IngameUI/TouchToStart\"", "wait 6",
            "click \"UI Root/BotUI/ItemIcons/NewGame\"", "frames 2", "click \"UI Root/IngameUI/NewGamePanel/NewGame/Retry\"", "wait 6");
        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);
        Assert.Equal((0, 0L), (AppManager.Instance.UserPlay.winGameCount, AppManager.Instance.UserPlay.bestWinTime));
    }

    [Fact]
    public void BuyingTheLastMenuClearsTheStoreGrantsRewardAndOpensTheNext()
    {
        string output = GameRun.StartInLobby(app => { Clear(app, 1, 2); app.UserItem.coin = 200; app.UserItem.hint = 1; });
        Assert.Equal(GAME_STATUS.MENU_PURCHASE, GameRun.Stage);
        Assert.Equal("ui_popup_cookmenuinfo", GameRun.Popup);

        output += GameRun.Do("click \"UI Root/ui_popup_cookmenuinfo/btn_ok\"", "wait 3");
        AppManager app = AppManager.Instance;
        Assert.Equal(50, app.UserItem.coin);
        Assert.True(app.UserCook.IsMenuClear(3));

        output += GameRun.Do("click \"UI Root/ui_popup_cookmenuinfo/btn_cancel\"", "wait 3",
            "click \"UI Root/MenuPurchase/Menu/BtnObj/Btn\"", "wait 6",
            "click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 2",
            PushReward, "wait 4");
        Assert.Equal((4, 3, 2, 10), (app.UserItem.hint, app.UserItem.undo, app.UserItem.shuffle, app.UserItem.star));
        Assert.Contains("Title \"Burger Diner is open!\"", GameRun.Do("tree \"UI Root/MenuPurchase\""));

        output += GameRun.Do("click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 4");
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
        Assert.Contains("ui_cookstore_2(Clone)", GameRun.Do("tree \"" + Tower + "\""));
        Assert.DoesNotContain("exception", output);

        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        Assert.True(AppManager.Instance.UserCook.IsMenuClear(3));
        Assert.Equal((50, 4), (AppManager.Instance.UserItem.coin, AppManager.Instance.UserItem.hint));
    }

    [Fact]
    public void LastStoreSaysRestaurantEmptyAndShortCoinsBuyNothing()
    {
        GameRun.StartInLobby(app => { Clear(app, 1, 2); app.UserItem.coin = 149; });
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
        Assert.NotEqual("ui_popup_cookmenuinfo", GameRun.Popup);
        Assert.Equal(149, AppManager.Instance.UserItem.coin);
        Assert.False(AppManager.Instance.UserCook.IsMenuClear(3));

        GameRun.StartInLobby(app => { Clear(app, 1, 2, 3, 4, 5, 6, 7, 8); app.UserItem.coin = 900; });
        GameRun.Do("wait 3", "click \"UI Root/ui_popup_cookmenuinfo/btn_ok\"", "wait 3", "click \"UI Root/ui_popup_cookmenuinfo/btn_cancel\"", "wait 3",
            "click \"UI Root/MenuPurchase/Menu/BtnObj/Btn\"", "wait 6",
            "click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 2",
            PushReward, "wait 4");
        Assert.Equal(0, AppManager.Instance.UserItem.coin);
        Assert.Contains("Title \"All restaurants cleared\"", GameRun.Do("tree \"UI Root/MenuPurchase\""));
    }

    [Fact]
    public void StoreTimerShowsTimeLeftThenGrantsStars()
    {
        GameRun.StartInLobby(app => { Clear(app, 1, 2, 3); app.UserCook.SetClearStoreTime(1, app.NowUTC.AddMinutes(-30).Ticks); });
        GameRun.Do(CloseMission, "wait 1", "click \"" + Store1 + "/ui_store_time\"", "frames 2");
        Assert.Matches(@"^00:29:\d\d$", Label(Store1 + "/ui_store_time/ui_time_set/ui_time_diff"));
        Assert.Equal(0, AppManager.Instance.UserItem.star);

        AppManager.Instance.UserCook.SetClearStoreTime(1, AppManager.Instance.NowUTC.AddMinutes(-61).Ticks);
        AppManager.Instance.UserInfoSave();
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10", "click \"" + Store1 + "/ui_store_time\"", "wait 4");
        Assert.Equal(10, AppManager.Instance.UserItem.star);
        Assert.True(DateTime.UtcNow.Ticks - AppManager.Instance.UserCook.GetClearStoreTime(1) < TimeSpan.TicksPerMinute);

        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        Assert.Equal(10, AppManager.Instance.UserItem.star);
        Assert.True(DateTime.UtcNow.Ticks - AppManager.Instance.UserCook.GetClearStoreTime(1) < TimeSpan.TicksPerMinute);
    }

    [Fact]
    public void BrowsingMovesAndZoomsTheViewAndShowsMenuAndGuestTalk()
    {
        GameRun.StartInLobby(app => Clear(app, 1, 2, 3));
        GameRun.Do(CloseMission, "wait 1");
        UICookingTower tower = UICookingTower.Instance;
        Transform camera = GameObject.Find(Tower + "/ui_content/Camera_View").transform;

        float y = camera.position.y;
        GameRun.Do("click \"" + Tower + "/btn_right\"", "wait 1");
        Assert.Equal(1, tower.ViewIndex);
        Assert.True(camera.position.y > y);
        Assert.Contains(FormattableString.Invariant($"Camera_View camera at (0, {camera.position.y:0.###}) size"), GameRun.Do($"tree \"{Tower}/ui_content/Camera_View\""));
        GameRun.Do("click \"" + Tower + "/btn_left\"", "wait 1");
        Assert.Equal(0, tower.ViewIndex);
        GameRun.Do("click \"" + Tower + "/btn_zoom\"", "wait 1");
        Assert.Equal(UICookingTower.ZoomScaleMax, tower.ZoomScale);

        y = camera.position.y;
        UICamera.Drag(GameObject.Find(Tower + "/ui_content/Camera_View/ui_touchbox"), new Vector2(0f, -0.2f));
        Assert.NotEqual(y, camera.position.y);

        GameRun.Do("click \"" + Store1 + "/ui_menu_2/ui_menu\"", "wait 1");
        string info = GameRun.Do("tree \"UI Root/ui_popup_cookmenuinfo\"");
        Assert.Contains("ui_text_info \"Crisp waffles with cream.\"", info);
        Assert.Contains("ui_name \"Waffles\"", info);
        GameRun.Do("click \"UI Root/ui_popup_cookmenuinfo/btn_cancel\"", "wait 1",
            "click \"" + Tower + "/ui_content/ui_grid_view/ui_cookstore_2(Clone)/ui_menu_1/ui_menu\"", "wait 1");
        Assert.Contains("ui_price \"200\"", GameRun.Do("tree \"UI Root/ui_popup_cookmenuinfo\""));
        GameRun.Do("click \"UI Root/ui_popup_cookmenuinfo/btn_ok\"", "wait 1");
        Assert.False(AppManager.Instance.UserCook.IsMenuClear(4));
        GameRun.Do("click \"UI Root/ui_popup_cookmenuinfo/btn_cancel\"", "wait 4");

        // Guests come and go at random; a tap counts while one walks or waits, once a second.
        var lines = DataManager.Instance.GetCookGuestTalkListByState(ExportCookGuestTalk.TalkState.Touch).Select(t => t.Text).ToList();
        bool talked = false;
        for (int i = 0; i < 20 && !talked; i++)
        {
            CookGuest guest = UnityEngine.Object.FindObjectsOfType<CookGuest>().FirstOrDefault(g => g.transform.parent.name == "ui_cookstore_1(Clone)");
            if (guest != null) UICamera.Click(guest.gameObject);
            GameRun.Do("frames 2");
            talked = guest != null && lines.Contains(guest.GetComponentInChildren<UILabel>()?.text);
            GameRun.Do("wait 1");
        }
        Assert.True(talked);

        // A guest hidden mid-visit and shown again goes on with it.
        CookGuest hidden = null;
        for (int i = 0; i < 20 && hidden == null; i++, GameRun.Do("wait 1"))
            hidden = UnityEngine.Object.FindObjectsOfType<CookGuest>().FirstOrDefault(g => g.transform.parent.name == "ui_cookstore_1(Clone)" && g.state != CookGuest.GuestState.Exit);
        (CookGuest.GuestState state, float x) was = (hidden.state, hidden.transform.position.x);
        hidden.gameObject.SetActive(false);
        hidden.gameObject.SetActive(true);
        GameRun.Do("wait 6");
        Assert.True(hidden == null || (hidden.state, hidden.transform.position.x) != was);
    }

    [Fact]
    public void ScreenshotShowsTowerAndShareNeedsApp()
    {
        GameRun.StartInLobby();
        GameRun.Do(CloseMission, "wait 1");
        string before = GameRun.Popup;
        GameRun.Do("click \"UI Root/TopPanel/ScreenShot\"", "wait 1");
        Assert.Equal("ui_popup_towerscreen", GameRun.Popup);
        Texture shot = GameObject.Find("UI Root/ui_popup_towerscreen/ui_texture").GetComponent<UITexture>().mainTexture;
        Assert.Equal((720, 1280), (shot.width, shot.height));

        Assert.Contains("ui_text \"Please install Facebook.\"", GameRun.Do("click \"UI Root/ui_popup_towerscreen/ui_group/btn_facebook\"", "wait 1", "tree \"UI Root/ui_popup_common\""));
        GameRun.Do("click \"UI Root/ui_popup_common/btn_ok\"", "wait 1", "click \"UI Root/ui_popup_towerscreen/ui_group/btn_close\"", "wait 1");
        Assert.Equal(before, GameRun.Popup);
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
    }
}
