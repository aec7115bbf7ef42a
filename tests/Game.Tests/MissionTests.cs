using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Daily missions (J17), achievements (J18), review and card-shop prompts (J29). Progress "from play"
/// is fed through the counters that play calls (UserDailyMission.UpdateDailyMission/2, UserMission.UpdateCount).
/// </summary>
public class MissionTests
{
    const string Popup = "\"UI Root/ui_popup_mission\"";
    const string Mission = "click \"UI Root/BotUI/LobbyIcons/Mission\"";

    [Fact]
    public void DailyMissionsRollThreeFromTableAndPayOnceWhenAllDone()
    {
        // The lobby entry rolls today's missions and opens the daily tab once; close it.
        GameRun.StartInLobby();
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        GameRun.Do($"send {Popup} OnClickClose", "wait 1");
        AppManager app = AppManager.Instance;
        UserDailyMissionData d = app.UserDailyMission;
        Assert.Equal(0, d._dailyMissionLevel);
        Assert.Equal(3, Flags(d).Count(f => f));
        Assert.Equal(2, Flags(d).Take(6).Count(f => f));

        string tree = GameRun.Do(Mission, "wait 1", $"tree {Popup}");
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        Assert.Contains("DailyMissionObj", tree);
        Assert.Equal(3, tree.Split('\n').Count(l => l.Contains("Point \"0 / ")));
        Assert.False(RewardButton().enabled);

        // What a round, a shared menu, items used and an ad watched report to the daily counters.
        d.SetDailyWiningStreakPoint(9);
        for (int i = 0; i < 3; i++)
            d.UpdateDailyMission(9999, 99, 99, 1f, 99, 1);
        d.UpdateDailyMission2(99, 99, 99, 99, 99, 99, 99, 99, 99);
        GameRun.Do($"send {Popup} OnClickClose", "wait 1", Mission, "wait 1");
        Assert.True(RewardButton().enabled);

        GameRun.Do($"send {Popup} OnClickGetReward", "wait 1", "send \"UI Root/ui_popup_pushmessage\" OnClickReward", "wait 1");
        Assert.Equal((5, 5, 5, 5), (app.UserItem.hint, app.UserItem.undo, app.UserItem.shuffle, app.UserItem.star));
        Assert.False(RewardButton().enabled);
        Assert.False(d.CanRewardDailyMission());

        // Claimed: the button now opens the achievements tab, and the claim is saved.
        GameRun.Do($"send {Popup} OnClickClose", "wait 1", Mission, "wait 1");
        Assert.Contains("ScrollObj", GameRun.Do($"tree {Popup}"));
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        Assert.True(AppManager.Instance.UserDailyMission._isGetRewardDailyMission);
        Assert.Equal(5, AppManager.Instance.UserItem.star);
    }

    [Fact]
    public void Explore()
    {
        string o = GameRun.StartInLobby(app => { app.UserItem.coin = 300; app.UserItem.star = 200; });
        foreach (var c in System.IO.File.ReadAllLines("/tmp/JE/cmds.txt"))
            o += "> " + c + "\n" + (c == "state" ? "POPUP " + GameRun.Popup + " " + GameRun.Stage + " coin " + AppManager.Instance.UserItem.coin + "\n" : GameRun.Do(c));
        System.IO.File.WriteAllText("/tmp/JE/ex0.txt", o);
    }

    static bool[] Flags(UserDailyMissionData d) => new[] { d._dailyCoin, d._dailyContinueWin, d._dailyTimeAttack,
        d._dailyWinsInARow, d._dailyGetStar, d._dailyComboRun, d._dailyAds, d._dailyGamePlay, d._dailyMenuOpen,
        d._dailyMenuShare, d._dailyTowerShare, d._dailyStatShare, d._dailyShuffleUse, d._dailyHintUse, d._dailyUndoUse };

    static BoxCollider2D RewardButton() =>
        GameObject.Find("UI Root/ui_popup_mission/Bg/DailyMissionObj/RewardBtn").GetComponent<BoxCollider2D>();
}
