/*
 * Checks daily missions, achievements, the review prompt and the card-shop prompt. Each test
 * starts from the lobby through GameRun, feeds the mission counters directly, taps the mission
 * popup, and reads back its scene tree and the user data. Restart quits and starts again on
 * GameRun.Data, so asserts after it show what was saved. ClearFirstRestaurant and LobbyAgain
 * script the lobby path that leads to the review and shop prompts. Flags and Targets list the
 * fifteen daily missions in one fixed order, index for index with the ExportDailyMission table
 * rows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Daily missions (J17), achievements (J18), review and card-shop prompts (J29). Progress "from play"
/// is fed through the counters that play itself calls (UserDailyMission.UpdateDailyMission/2,
/// UserMission.UpdateCount), not by playing whole rounds.
/// </summary>
public class MissionTests
{
    const string Popup = "\"UI Root/ui_popup_mission\"";
    const string Mission = "click \"UI Root/BotUI/LobbyIcons/Mission\"";
    const string Close = "click \"UI Root/ui_popup_mission/Bg/btn_close\"";
    /// <summary>
    /// Claims the daily reward once all rolled missions are done. PushReward then confirms the
    /// message that follows the claim.
    /// </summary>
    const string GetReward = "click \"UI Root/ui_popup_mission/Bg/DailyMissionObj/RewardBtn\"";
    const string PushReward = "click \"UI Root/ui_popup_pushmessage/Bg/btn_reward\"";
    const string FirstRowReward = "click \"UI Root/ui_popup_mission/Bg/ScrollObj/Scroll View/Grid/MissionObj(Clone)/Reward\"";

    [Fact]
    public void DailyMissionsRollThreeFromTableAndPayOnceWhenAllDone()
    {
        // The lobby entry rolls today's missions and opens the daily tab once; close it.
        GameRun.StartInLobby();
        // Entering the lobby opens the mission popup by itself.
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        GameRun.Do(Close, "wait 1");
        AppManager app = AppManager.Instance;
        UserDailyMissionData d = app.UserDailyMission;
        // At this point every target equals the first level entry of its table row, in the
        // Flags/Targets order.
        Assert.Equal(DataManager.Instance.ExportDailyMission.Select(m => m.level[0]), Targets(d));
        Assert.Equal(3, Flags(d).Count(f => f));
        // Exactly three missions are active: two among the first six and therefore one among the
        // remaining nine.
        Assert.Equal(2, Flags(d).Take(6).Count(f => f));

        string tree = GameRun.Do(Mission, "wait 1", $"tree {Popup}");
        Assert.Contains("DailyMissionObj", tree);
        // Each of the three active rows shows a progress of 0.
        Assert.Equal(3, tree.Split('\n').Count(l => l.Contains("Point \"0 / ")));
        // A disabled collider means the reward button cannot be tapped yet.
        Assert.False(RewardButton().enabled);

        // What rounds, shares, item use and ads report to the daily counters.
        d.SetDailyWiningStreakPoint(9);
        // The per-round counter is fed three times, and every call uses oversized values, so
        // whichever three missions were rolled end up complete.
        for (int i = 0; i < 3; i++)
            d.UpdateDailyMission(9999, 99, 99, 1f, 99, 1);
        d.UpdateDailyMission2(99, 99, 99, 99, 99, 99, 99, 99, 99);
        // The popup is closed and reopened so it is drawn again with the updated state.
        GameRun.Do(Close, "wait 1", Mission, "wait 1");
        Assert.True(RewardButton().enabled);

        GameRun.Do(GetReward, "wait 1", PushReward, "wait 1");
        // The daily reward is 5 each of hint, undo, shuffle and star, all starting from 0.
        Assert.Equal((5, 5, 5, 5), (app.UserItem.hint, app.UserItem.undo, app.UserItem.shuffle, app.UserItem.star));
        Assert.False(RewardButton().enabled);
        // After the claim the reward cannot be taken again the same day.
        Assert.False(d.CanRewardDailyMission());

        // Claimed: the button now opens the achievements tab, and the claim is saved.
        GameRun.Do(Close, "wait 1", Mission, "wait 1");
        // ScrollObj in the tree means the achievements tab is showing.
        Assert.Contains("ScrollObj", GameRun.Do($"tree {Popup}"));
        Restart();
        Assert.True(AppManager.Instance.UserDailyMission._isGetRewardDailyMission);
        Assert.Equal(5, AppManager.Instance.UserItem.star);
    }

    [Fact]
    public void DailyRollIsRedoneAfterMidnightAtTheStoreLevelWithoutAdsForNoAdsPlayers()
    {
        GameRun.StartInLobby(app =>
        {
            app.UserOption.hasNoAdsItem = true;
            // A mission time one minute in the past forces a reroll on lobby entry. The claimed
            // flag and level 3 are set so the test can see what the reroll does to them.
            app.UserDailyMission.SetDailyMissionTime(app.Now.AddMinutes(-1).Ticks);
            app.UserDailyMission.SetGetRewardDailyMission(true);
            app.UserDailyMission._dailyMissionLevel = 3;
        });
        UserDailyMissionData d = AppManager.Instance.UserDailyMission;
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        Assert.False(d._isGetRewardDailyMission);
        // The next reroll is due at the coming midnight. For example, Now at 14:30 on day D gives
        // D+1 at 00:00.
        Assert.Equal(AppManager.Instance.Now.Date.AddDays(1).Ticks, d._dailyMissionTime);
        Assert.Equal(DataManager.Instance.ExportDailyMission.Select(m => m.level[0]), Targets(d));
        // Forty rerolls sample the roll: a player with the no-ads item never gets the ads mission,
        // and every roll has three active missions.
        for (int i = 0; i < 40; i++)
        {
            d.NewMission();
            Assert.False(d._dailyAds);
            Assert.Equal(3, Flags(d).Count(f => f));
        }

        // A slow finish or progress after the claim counts nothing; the streak mission keeps its best.
        d.SetDailyTimeAttack(true);
        // The limit is inclusive: a time of target+1 counts nothing, while exactly the target
        // counts once.
        d.UpdateDailyMission(time: d._descDailyTimeAttack + 1);
        d.UpdateDailyMission(time: d._descDailyTimeAttack);
        Assert.Equal(1, d._currentDailyTimeAttack);
        d.SetGetRewardDailyMission(true);
        // Once the reward is claimed, even a qualifying time adds nothing.
        d.UpdateDailyMission(time: 1f);
        Assert.Equal(1, d._currentDailyTimeAttack);
    }

    [Fact]
    public void AchievementRowsSortFinishedFirstAndClaimPaysStarsOnce()
    {
        // A won round reports category 1 (games won).
        GameRun.StartInLobby(app => app.UserMission.UpdateCount(1, 1));
        GameRun.Do(Close, "wait 1");
        // The badge sprite on the Mission icon shows that something can be claimed.
        Assert.True(Badge());

        string tree = GameRun.Do(Mission, "wait 1", $"tree {Popup}");
        Assert.Contains("ScrollObj", tree);
        // The achievements tab shows one row per category.
        Assert.Equal(DataManager.Instance.CategoryCount, tree.Split('\n').Count(l => l.Contains("MissionObj(Clone)")));
        // The first Content line is the finished "Win 1 games" row, because finished rows sort
        // first.
        Assert.Matches("^ *Content \"Win 1 games\"", tree.Split('\n').First(l => l.Contains("Content")));

        // The claim pays 5 stars, clears the badge and moves the row on to "Win 10 games", whose
        // Reward collider is off.
        GameRun.Do(FirstRowReward, "wait 2");
        AppManager app = AppManager.Instance;
        Assert.Equal(5, app.UserItem.star);
        Assert.False(Badge());
        tree = GameRun.Do($"tree {Popup}");
        Assert.Contains("Content \"Win 10 games\"", tree);
        Assert.DoesNotContain("Content \"Win 1 games\"", tree);
        Assert.False(GameObject.Find("UI Root/ui_popup_mission/Bg/ScrollObj/Scroll View/Grid/MissionObj(Clone)/Reward").GetComponent<BoxCollider2D>().enabled);

        Restart();
        Assert.Equal(5, AppManager.Instance.UserItem.star);
        // The claim flag of category 1, step 0, survives the restart.
        Assert.True(AppManager.Instance.UserMission.MissionData[1].missionData[0].isReward);
    }

    [Fact]
    public void TapsOnUnfinishedRewardsAndUnderTheBoardDoNothing()
    {
        // Nothing done yet: the lobby opens the daily mission board over the table.
        GameRun.StartInLobby();
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        // While the board is open, tapping the table does not start a round.
        GameRun.Do("click \"UI Root/IngameUI/TouchToStart\"", "wait 3");
        Assert.Equal(GAME_STATUS.LOBBY, GameRun.Stage);

        GameRun.Do(GetReward, "wait 1");
        // Tapping an unfinished daily reward opens no further popup.
        Assert.Equal(1, UIPopupBase.PopupCount);

        // The unfinished first achievement row pays nothing when tapped.
        GameRun.Do("click \"UI Root/ui_popup_mission/Bg/AchieveBtnObj/Achievements\"", "wait 1", FirstRowReward, "wait 2");
        Assert.Equal(0, AppManager.Instance.UserItem.star);
        Assert.Equal("ui_popup_mission", GameRun.Popup);
    }

    [Fact]
    public void ReviewAfterRestaurantClearThenCardShopOnAffordableDeck()
    {
        ClearFirstRestaurant();
        GameRun.Do(Close, "wait 2");
        Assert.Equal("ui_popup_review", GameRun.Popup);
        GameRun.Do("click \"UI Root/ui_popup_review/Bg/btn_ok\"", "wait 2");
        // OK opens the market link and marks the review done. LastOpenedURL was cleared
        // beforehand, so only this tap sets it.
        Assert.Equal(AppManager.Instance.MarketUrl, Headless.LastOpenedURL);
        Assert.True(AppManager.Instance.UserPlay.isReviewComplete);

        // Every lobby entry counts a card-shop prompt; past CardShopOpen (5) the shop opens on the
        // dearest deck the stars buy (Cupcake, 200).
        for (int i = 1; i < 5; i++)
        {
            // Lobby entries 1 to 4 show no popup. The fifth opens the shop.
            LobbyAgain();
            Assert.Null(GameRun.Popup);
        }
        LobbyAgain();
        Assert.Equal("ui_popup_shop", GameRun.Popup);
        // The 200 stars from ClearFirstRestaurant buy the Cupcake deck, which the shop shows.
        Assert.Contains("Content \"The Cupcake card deck.\"", GameRun.Do("tree \"UI Root/ui_popup_shop\""));
        Restart();
        Assert.True(AppManager.Instance.UserPlay.isReviewComplete);
    }

    [Theory]
    [InlineData("btn_later", false)]
    [InlineData("btn_nope", true)]
    public void ReviewAsksAgainNextDayOnlyAfterLater(string button, bool done)
    {
        ClearFirstRestaurant();
        GameRun.Do(Close, "wait 2", $"click \"UI Root/ui_popup_review/Bg/{button}\"", "wait 2");
        // Later leaves the review open and Nope marks it done. Neither one opens a link.
        Assert.Equal(done, AppManager.Instance.UserPlay.isReviewComplete);
        Assert.Null(Headless.LastOpenedURL);
        LobbyAgain();
        // The prompt is not repeated the same day.
        Assert.Null(GameRun.Popup);

        // Moving reviewOpenTime one minute into the past makes the next lobby entry eligible to
        // ask again, which happens only after Later.
        AppManager.Instance.UserPlay.reviewOpenTime = AppManager.Instance.Now.AddMinutes(-1).Ticks;
        LobbyAgain();
        Assert.Equal(done ? null : "ui_popup_review", GameRun.Popup);
    }

    // Coins for the three menus of the first restaurant: the lobby buys them one by one, the
    // restaurant clears and the next one opens, and the lobby follows with the daily mission popup.
    static void ClearFirstRestaurant()
    {
        // The 300 coins pay for the three menus, and the 200 stars are what the later shop prompt
        // needs.
        GameRun.StartInLobby(app => { app.UserItem.coin = 300; app.UserItem.star = 200; });
        Headless.LastOpenedURL = null;
        // Each pass goes through the menu info popup's OK and Cancel, then buys the next menu.
        for (int i = 0; i < 3; i++)
            GameRun.Do("click \"UI Root/ui_popup_cookmenuinfo/btn_ok\"", "wait 3", "click \"UI Root/ui_popup_cookmenuinfo/btn_cancel\"", "wait 3",
                "click \"UI Root/MenuPurchase/Menu/BtnObj/Btn\"", "wait 5");
        // The restaurant button clears the restaurant. After the push reward, pressing it again
        // opens the next restaurant.
        GameRun.Do("click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 3", PushReward, "wait 5",
            "click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"", "wait 5");
        Assert.Equal("ui_popup_mission", GameRun.Popup);
    }

    // A round started and left at once: the lobby is entered again.
    static void LobbyAgain() =>
        GameRun.Do("click \"UI Root/IngameUI/TouchToStart\"", "wait 4", "click \"UI Root/BotUI/ItemIcons/NewGame\"", "wait 1",
            "click \"UI Root/IngameUI/NewGamePanel/NewGame/Exit\"", "wait 4");

    static void Restart()
    {
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        // Ten seconds let the restarted game reach its lobby before the caller asserts.
        GameRun.Do("wait 10");
    }

    /// <summary>
    /// True while the Mission icon's noti sprite is drawn.
    /// </summary>
    static bool Badge() => GameObject.Find("UI Root/BotUI/LobbyIcons/Mission/noti").GetComponent<UISprite>().enabled;

    /// <summary>
    /// The order must match Targets and the ExportDailyMission rows, because tests compare them
    /// index for index.
    /// </summary>
    static bool[] Flags(UserDailyMissionData d) => new[] { d._dailyCoin, d._dailyContinueWin, d._dailyTimeAttack,
        d._dailyWinsInARow, d._dailyGetStar, d._dailyComboRun, d._dailyAds, d._dailyGamePlay, d._dailyMenuOpen,
        d._dailyMenuShare, d._dailyTowerShare, d._dailyStatShare, d._dailyShuffleUse, d._dailyHintUse, d._dailyUndoUse };

    static int[] Targets(UserDailyMissionData d) => new[] { d._descDailyCoin, d._descDailyContinueWin, d._descDailyTimeAttack,
        d._descDailyWinsInARow, d._descDailyGetStar, d._descDailyComboRun, d._descDailyAds, d._descDailyGamePlay, d._descDailyMenuOpen,
        d._descDailyMenuShare, d._descDailyTowerShare, d._descDailyStatShare, d._descDailyShuffleUse, d._descDailyHintUse, d._descDailyUndoUse };

    /// <summary>
    /// The daily reward button is tappable exactly when this collider is enabled.
    /// </summary>
    static BoxCollider2D RewardButton() =>
        GameObject.Find("UI Root/ui_popup_mission/Bg/DailyMissionObj/RewardBtn").GetComponent<BoxCollider2D>();
}
