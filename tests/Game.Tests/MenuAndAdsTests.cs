/*
 * Drives the game through GameRun text commands (clicks on scene paths, key presses, waits and
 * tree dumps) to check the won-round result screen, the pause and New-game menus, the ads balloon
 * and the back key. Most tests begin with InGame, which enters the lobby, dismisses its popup and
 * touches the table, or with WonResult, which also forces a win and waits for the result screen.
 * Assertions read state back from the AppManager, CardManager and StageManager singletons and from
 * popup tree dumps. Where a test checks saving, it quits and restarts on GameRun.Data.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J9 double ad, J10 pause menu, J11 in-game New-game menu, J14 ads balloon, J30 back key.
public class MenuAndAdsTests
{
    /// <summary>
    /// Scene paths passed to the tree command by Text(). They are quoted because "UI Root" contains
    /// a space.
    /// </summary>
    const string Common = "\"UI Root/ui_popup_common\"", Result = "\"UI Root/Result\"";
    // The buttons a finger taps.
    const string Ok = "click \"UI Root/ui_popup_common/btn_ok\"", Cancel = "click \"UI Root/ui_popup_common/btn_cancel\"";
    /// <summary>
    /// ResultOk confirms the result screen. DoubleAd opens the offer to watch an ad for double
    /// coins.
    /// </summary>
    const string ResultOk = "click \"UI Root/Result/UIObject/OkBtn\"", DoubleAd = "click \"UI Root/Result/UIObject/DoubleAd\"";
    /// <summary>
    /// The balloon shows only after some play; the balloon test waits 62 seconds after a move
    /// before tapping it.
    /// </summary>
    const string Balloon = "click \"UI Root/CardParent/BG/AdsBalloon/Balloon\"";

    /// <summary>
    /// For example, PauseButton("Retry") gives click "UI Root/ui_popup_pause/Bg/Retry". Nested
    /// names such as "CardPos/Right" pass through unchanged.
    /// </summary>
    static string PauseButton(string name) => $"click \"UI Root/ui_popup_pause/Bg/{name}\"";
    // The New-game choices stand on the overlay once the NewGame button has opened them.
    static string NewGameChoice(string name) => $"click \"UI Root/IngameUI/NewGamePanel/NewGame/{name}\"";

    /// <summary>
    /// The scene is searched on every access rather than cached, so the property finds the current
    /// round's StageManager even after a retry or a new deal.
    /// </summary>
    static StageManager StageObj => UnityEngine.Object.FindObjectOfType<StageManager>();

    // A returning player in a fresh round; Escape first closes the lobby's daily-mission popup.
    static string InGame(Action<AppManager> setUp = null)
    {
        // setUp runs inside StartInLobby. The six-second wait after TouchToStart must leave the
        // stage in GAMEPLAY with no popup, or the asserts below fail.
        string o = GameRun.StartInLobby(setUp) + GameRun.Do("key Escape", "wait 1", "click \"UI Root/IngameUI/TouchToStart\"", "wait 6");
        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);
        Assert.Null(GameRun.Popup);
        return o;
    }

    /// <summary>
    /// Each column becomes comma-joined pool+number+status entries, and columns are joined with
    /// '|'. Equal strings mean a retry dealt the same cards with the same faces up.
    /// </summary>
    static string Layout() => string.Join("|", CardManager.Instance.LineCardList.Select(l => string.Join(",", l.Select(c => $"{c._poolName}{c._cardNum}{c._status}"))));

    // Taps the top face-down stock card: a move, after which the game clock runs.
    static string Draw()
    {
        // FindLast treats the last face-down card in AppearCardList as the top of the stock.
        return GameRun.Do(GameRun.Click(CardManager.Instance.AppearCardList.FindLast(c => c._status == CARD_STATUS.BACK).transform), "wait 1");
    }

    // A won round through the game's own CheatComplete (the real win path is J8's), up to the
    // offered OK / double buttons.
    static string WonResult()
    {
        string o = InGame();
        // The win is forced by a direct call, not a click. The ten seconds that follow must bring
        // the stage to RESULT.
        CardManager.Instance.CheatComplete();
        o += GameRun.Do("wait 10");
        Assert.Equal(GAME_STATUS.RESULT, GameRun.Stage);
        return o;
    }

    static string Text(string popup) => GameRun.Do($"tree {popup}");

    /// <summary>
    /// For example, Coin "1,250" in the dump gives the group "1,250", which becomes 1250 once the
    /// commas are removed.
    /// </summary>
    static int ResultCoins() => int.Parse(System.Text.RegularExpressions.Regex.Match(Text(Result), "Coin \"([0-9,]+)\"").Groups[1].Value.Replace(",", ""));

    [Fact]
    public void DoubleAdDoublesResultCoinsCreditedOnOk()
    {
        WonResult();
        AppManager app = AppManager.Instance;
        // Turns the daily ads mission on, so that _currentDailyAds is counted and can be checked
        // below.
        app.UserDailyMission.SetDailyAds(true);
        // Counts are taken before the ad. Mission category 3 is the one this test expects to rise
        // by one for each ad watched.
        int ads = app.UserMission.GetCurrentCount(3), daily = app.UserDailyMission._currentDailyAds, won = ResultCoins();
        Assert.True(won > 0);

        Assert.Contains("double your coins", GameRun.Do(DoubleAd, "frames 2", $"tree {Common}"));
        // OK plays the ad. Afterwards the DoubleAd button is no longer on the result screen.
        Assert.DoesNotContain("DoubleAd", GameRun.Do(Ok, "wait 3", $"tree {Result}"));
        Assert.Equal(2 * won, ResultCoins());
        // Doubling only changes the shown amount. Nothing reaches UserItem.coin until the result
        // screen is left.
        Assert.Equal(0, app.UserItem.coin);
        Assert.Equal(ads + 1, app.UserMission.GetCurrentCount(3));
        Assert.Equal(daily + 1, app.UserDailyMission._currentDailyAds);

        GameRun.Do("key Escape", "wait 5");
        // Leaving with Escape credits the doubled sum: won 120 gives 240.
        Assert.Equal(2 * won, app.UserItem.coin);
    }

    [Fact]
    public void DoubleAdOfflineSaysCheckInternetAndKeepsCoins()
    {
        WonResult();
        int ads = AppManager.Instance.UserMission.GetCurrentCount(3), won = ResultCoins();
        // With the network off, the ad cannot play. OK on the offer then leads to the error popup
        // checked next.
        GameRun.Do("net off", DoubleAd, "frames 2", Ok, "frames 2");
        Assert.Contains("internet", Text(Common));
        GameRun.Do(Ok, "wait 3");
        Assert.Equal(won, ResultCoins());
        // A failed ad neither doubles the coins nor counts toward the ads mission.
        Assert.Equal(ads, AppManager.Instance.UserMission.GetCurrentCount(3));
        GameRun.Do("key Escape", "wait 5");
        Assert.Equal(won, AppManager.Instance.UserItem.coin);
    }

    [Fact]
    public void BackKeyAfterOkCreditsTheResultOnce()
    {
        WonResult();
        int won = ResultCoins(), coin = AppManager.Instance.UserItem.coin;
        // Escape comes right after OK. The coin total must rise by won exactly once, not twice.
        GameRun.Do(ResultOk, "key Escape", "wait 5");
        Assert.Equal(coin + won, AppManager.Instance.UserItem.coin);
    }

    [Fact]
    public void PauseMenuStopsTimeResumesRetriesAndSavesToggles()
    {
        InGame();
        string deal = Layout();
        Draw();
        GameRun.Do("click \"UI Root/TopPanel/Pause\"", "frames 2");
        // Pausing sets the stage to PAUSE and freezes game time with timeScale 0. Resume restores
        // timeScale 1.
        Assert.Equal((GameRun.Stage, GameRun.Popup, Time.timeScale), (GAME_STATUS.PAUSE, "ui_popup_pause", 0f));

        bool bgm = AppManager.Instance.UserOption.bgm;
        // The music toggle and the right-hand card position are checked after the restart at the
        // end of the test.
        GameRun.Do(PauseButton("Bgm"), PauseButton("CardPos/Right"), PauseButton("Resume"), "frames 2");
        Assert.Equal((GameRun.Stage, GameRun.Popup, Time.timeScale), (GAME_STATUS.GAMEPLAY, null, 1f));

        // During play, Escape opens the pause menu. Retry must redeal the same layout and reset
        // the move count to 0 even though a card was drawn.
        GameRun.Do("key Escape", "frames 2", PauseButton("Retry"), "wait 6");
        Assert.Equal((GameRun.Stage, GameRun.Popup), (GAME_STATUS.GAMEPLAY, null));
        Assert.Equal(deal, Layout());
        Assert.Equal(0, CardManager.Instance._moveCount);

        GameRun.Do("quit");
        // Restarting on the saved data proves the toggles were stored, not just held in memory.
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 1");
        Assert.Equal(!bgm, AppManager.Instance.UserOption.bgm);
        Assert.Equal(CardPos.Right, AppManager.Instance.UserOption.card_pos);
    }

    /// <summary>
    /// Streak 1 asks with "initinfo" and streak 3 with "initinfos". Streak 0 with 40 coins asks
    /// nothing and goes to the early result.
    /// </summary>
    [Theory]
    [InlineData(1, 0, "initinfo", GAME_STATUS.LOBBY)]
    [InlineData(3, 0, "initinfos", GAME_STATUS.LOBBY)]
    [InlineData(0, 40, null, GAME_STATUS.EALRYRESULT)]
    public void PauseExitAsksForStreakThenEarlyResultOrLobby(int streak, int coins, string ask, GAME_STATUS after)
    {
        InGame(app => app.UserPlay.winningStreak = streak);
        StageObj.SetGameCoin(coins);
        GameRun.Do("key Escape", "frames 2", PauseButton("Exit"), "frames 2");
        if (ask != null)
        {
            // Only the text before the first '{' is compared, so whatever the game fills in at
            // that point cannot break the match.
            string text = DataManager.Instance.GetGameText(ask).Split('{')[0];
            Assert.Contains(text, Text(Common));
            GameRun.Do(Ok, "frames 2");
        }
        // In every case, leaving resets the winning streak to 0.
        Assert.Equal(0, AppManager.Instance.UserPlay.winningStreak);
        Assert.Equal(after, GameRun.Stage);
        if (coins > 0)
        {
            // The early result's OK credits the round coins, starting from 0: 40 coins gives a
            // balance of 40.
            GameRun.Do("wait 5", ResultOk, "wait 5");
            Assert.Equal((GAME_STATUS.LOBBY, coins), (GameRun.Stage, AppManager.Instance.UserItem.coin));
        }
    }

    [Fact]
    public void NewGameMenuRetriesRestartsAndExits()
    {
        // Streak 1 shows the difference between Retry, which keeps the streak, and NewGame, which
        // clears it.
        InGame(app => app.UserPlay.winningStreak = 1);
        string deal = Layout();
        Draw();
        GameRun.Do("click \"UI Root/BotUI/ItemIcons/NewGame\"", "frames 2");
        Assert.Contains("Retry", GameRun.Do("tree \"UI Root/IngameUI/NewGamePanel\""));
        GameRun.Do(NewGameChoice("Retry"), "wait 6");
        Assert.Equal((deal, 0, 1), (Layout(), CardManager.Instance._moveCount, AppManager.Instance.UserPlay.winningStreak));

        StageObj.SetGameCoin(30);
        // NewGame needs an OK confirmation. With 30 coins it leads to the early result screen,
        // whose OK credits 30 and deals a fresh round.
        GameRun.Do("click \"UI Root/BotUI/ItemIcons/NewGame\"", "frames 2", NewGameChoice("NewGame"), "frames 2", Ok, "frames 2");
        Assert.Equal((GAME_STATUS.EALRYRESULT, 0), (GameRun.Stage, AppManager.Instance.UserPlay.winningStreak));
        GameRun.Do("wait 5", ResultOk, "wait 8");
        Assert.Equal((GAME_STATUS.GAMEPLAY, 30), (GameRun.Stage, AppManager.Instance.UserItem.coin));

        // Exit goes to the lobby without a confirmation popup.
        GameRun.Do("click \"UI Root/BotUI/ItemIcons/NewGame\"", "frames 2", NewGameChoice("Exit"), "frames 2");
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);
    }

    [Fact]
    public void AdsBalloonGrantsBonusItemAfterVideo()
    {
        InGame();
        Draw();
        // The clock only runs after a move, which is why Draw comes before the 62-second wait.
        GameRun.Do("wait 62");
        Assert.Contains("Bear", GameRun.Do("tree \"UI Root/CardParent/BG/AdsBalloon\""));

        GameRun.Do(Balloon, "frames 2");
        Assert.Contains("bonus item", Text(Common));
        GameRun.Do(Cancel, "frames 2");
        // Cancelling the offer leaves the balloon unclaimed, so it can be tapped again below.
        Assert.False(StageObj._adsBalloon._isAdsBalloonComplete);

        var it = AppManager.Instance.UserItem;
        GameRun.Do(Balloon, "frames 2", Ok, "wait 2");
        Assert.Equal("ui_popup_bonusitem", GameRun.Popup);
        GameRun.Do("click \"UI Root/ui_popup_bonusitem/Bg/btn_reward\"", "frames 2");
        // This assumes hint, undo and shuffle start at 0, so their sum is what the reward gave,
        // which must be 1 or 2.
        int gained = it.hint + it.undo + it.shuffle;
        Assert.InRange(gained, 1, 2);

        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 1");
        it = AppManager.Instance.UserItem;
        Assert.Equal(gained, it.hint + it.undo + it.shuffle);
    }

    [Fact]
    public void BackKeyQuitsFromLobbyAndIsIgnoredInTutorial()
    {
        GameRun.StartInLobby();
        // The first Escape closes the lobby's daily popup. The second asks whether to exit the
        // game.
        GameRun.Do("key Escape", "wait 1", "key Escape", "frames 2");
        Assert.Contains(DataManager.Instance.GetGameText("game_exit_msg"), Text(Common));
        GameRun.Do(Ok, "frames 2");
        Assert.True(Headless.QuitRequested);

        // This start has no GameRun.Data argument. The restaurant button then enters the round
        // where the test name expects the back key to be ignored.
        GameRun.Start();
        GameRun.Do("wait 12", "click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 3", "key Escape", "frames 2");
        // Neither Escape nor the Pause button changes the stage or opens a popup here.
        Assert.Equal((GAME_STATUS.GAMEPLAY, null), (GameRun.Stage, GameRun.Popup));
        GameRun.Do("click \"UI Root/TopPanel/Pause\"", "frames 2");
        Assert.Equal((GAME_STATUS.GAMEPLAY, null), (GameRun.Stage, GameRun.Popup));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BackKeyConfirmsResultOnceOkIsOffered(bool adFree)
    {
        // This runs both with and without the ad-skip option.
        InGame(app => app.UserOption.hasAdsSkip = adFree);
        CardManager.Instance.CheatComplete();
        // Escape pressed one second after the win, before OK is offered, credits nothing. The
        // stage still reaches RESULT with coin at 0.
        GameRun.Do("wait 1", "key Escape", "wait 10");
        Assert.Equal((GAME_STATUS.RESULT, 0), (GameRun.Stage, AppManager.Instance.UserItem.coin));
        int won = ResultCoins();
        GameRun.Do("key Escape", "wait 5");
        Assert.Equal(won, AppManager.Instance.UserItem.coin);
    }
}
