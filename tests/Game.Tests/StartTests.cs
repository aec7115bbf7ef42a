using Xunit;

public class StartTests
{
    [Fact]
    public void GameReachesLobbyAndKeepsSavedWallet()
    {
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
