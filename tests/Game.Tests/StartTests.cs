/*
 * Checks that a start reaches the lobby and keeps a seeded wallet across quit and restart. Also
 * checks that the Escape key closes popups from the top of the stack down.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void GameReachesLobbyAndKeepsSavedWallet()
    {
        // The start's output is kept to assert that no exception was logged.
        string output = GameRun.StartInLobby(app => { app.UserItem.coin = 30; app.UserItem.star = 7; });

        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Coin\n    Label \"30\"", GameRun.Do("tree \"UI Root/TopPanel\""));

        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
        Assert.Equal(30, AppManager.Instance.UserItem.coin);
        Assert.Equal(7, AppManager.Instance.UserItem.star);
    }
}

public class PopupStackTests
{
    [Fact]
    public void BackKeyClosesTheTopPopupFirst()
    {
        GameRun.StartInLobby(app => app.UserDailyMission.InitDailyMission()); // today's missions rolled: no mission popup
        GameRun.Do("click \"UI Root/BotUI/LobbyIcons/ItemShop\"", "wait 1", "click \"UI Root/ui_popup_shop/Bg/ItemShop/ItemScrollObj/ScrollView/Grid/Hint/Button1\"", "wait 1");
        // The shop and the purchase prompt on top of it both count as open popups.
        Assert.Equal(2, UIPopupBase.PopupCount);
        Assert.Equal("ui_popup_common", GameRun.Popup);

        // Each Escape closes only the topmost popup: first the prompt, then the shop.
        GameRun.Do("key Escape", "wait 1");
        Assert.Equal("ui_popup_shop", GameRun.Popup);
        GameRun.Do("key Escape", "wait 1");
        Assert.Null(GameRun.Popup);
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
    }
}
