/*
 * Drives the game through GameRun's text commands to check the settings popup and the FTP cloud
 * save. Each test starts in the lobby, clicks through popups, and reads results from the game's
 * singletons or from "tree" dumps of the UI. Quitting and calling GameRun.Start with GameRun.Data
 * then shows what was written to the save. The cloud tests share FtpHost with the game through the
 * FTP_HOST environment variable. They call WaitForFtp after each click that starts a transfer,
 * since the transfer finishes on its own thread.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class SettingsAndSaveTests
{
    /// <summary>
    /// Each path opens a quote and leaves it open; every use appends a child and the closing quote,
    /// as in {Config}/Bgm\".
    /// </summary>
    const string Config = "\"UI Root/ui_popup_config/Bg";
    const string Datasync = "\"UI Root/ui_popup_datasync/Bg";
    const string PopupOk = "click \"UI Root/ui_popup_common/btn_ok\"";
    // A returning player's lobby opens the daily mission board first; it covers the lobby, and
    // closing it holds the lobby for half a second.
    const string CloseMissionBoard = "click \"UI Root/ui_popup_mission/Bg/btn_close\"";

    [Fact]
    public void SettingsToggleSaveAndApply()
    {
        GameRun.StartInLobby();
        GameRun.Do(CloseMissionBoard, "wait 1", "click \"UI Root/BotUI/LobbyIcons/Setting\"", "wait 1");
        Assert.Equal("ui_popup_config", GameRun.Popup);
        AppManager app = AppManager.Instance;
        // A lambda, so the count of pending local notifications is read afresh after each click.
        var pending = () => UnitySingleton<LocalNotiManager>.Instance.LoadPendingNoti_AOS(true).Count;

        // The Bgm and Effect clicks switch sound off. The first LocalNoti click leaves one
        // notification pending and the second click takes it away, so that option ends off.
        GameRun.Do($"click {Config}/Bgm\"", $"click {Config}/Effect\"", $"click {Config}/LocalNoti\"");
        Assert.Contains("Bgm #363636", GameRun.Do($"tree {Config}/Bgm\"")); // the toggle's colour shows it is off
        Assert.Equal((0f, 0f, 1), (UnitySingleton<SoundManager>.Instance.UserVolumeBGM, UnitySingleton<SoundManager>.Instance.UserVolumeETF, pending()));
        GameRun.Do($"click {Config}/LocalNoti\"");
        Assert.Equal(0, pending());

        // Language is stepped left once and right twice, one step net, which lands on the Korean
        // label checked below.
        GameRun.Do($"click {Config}/CardPos/Right\"", $"click {Config}/GameMode/Right\"", $"click {Config}/Language/Left\"", $"click {Config}/Language/Right\"", $"click {Config}/Language/Right\"");
        Assert.Equal(-300f, GameObject.Find("UI Root/CardParent/CardManager/u1").transform.localPosition.x);
        Assert.Contains("Label \"한국어\"", GameRun.Do($"tree {Config}\""));
        GameRun.Do($"click {Config}/btn_close\"", "wait 1", "quit");

        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        UserOptionData option = AppManager.Instance.UserOption;
        Assert.Equal((false, false, false, CardPos.Right, GameMode.Three, AppLanguage.KOR), (option.bgm, option.effect, option.isLocalNotiOn, option.card_pos, option.game_mode, option.language));
        Assert.Equal(0f, UnitySingleton<SoundManager>.Instance.UserVolumeBGM);

        // With no sync platform chosen yet, save leads to the platform picker rather than the sync
        // popup.
        GameRun.Do("click \"UI Root/BotUI/LobbyIcons/Setting\"", "wait 1", $"click {Config}/btn_save\"", "wait 1");
        Assert.Equal("ui_popup_platform", GameRun.Popup);
    }

    [Fact]
    public void CloudSaveUploadsThenLoadsBack()
    {
        // The server file is named from the sync ID plus _userinfo.dat; deleting it first makes
        // the server side start empty.
        var server = new FtpClient(FtpHost, "ftp_user", "<FTP_PASSWORD>");
        server.Delete("local-player_userinfo.dat");
        GameRun.StartInLobby(app => { app.UserItem.coin = 30; app.UserItem.star = 9; app.SetCardPos(CardPos.Right); });
        // Picking the platform records it as the sync platform and starts a transfer, which is
        // waited out below.
        GameRun.Do(CloseMissionBoard, "wait 1", "click \"UI Root/BotUI/LobbyIcons/Setting\"", "wait 1", $"click {Config}/btn_save\"", "wait 1",
            "click \"UI Root/ui_popup_platform/UIGrid/FaceBook\"");
        WaitForFtp();
        Assert.Contains("Stage \"No saved data on the server.\"", GameRun.Do($"tree {Datasync}/Server\""));
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        Assert.Equal((PLATFORM_KIND.FACEBOOK, "local-player"), (AppManager.Instance.UserSystem.syncPlatform, AppManager.Instance.UserSystem.syncID));

        GameRun.Do("click \"UI Root/BotUI/LobbyIcons/Setting\"", "wait 1", $"click {Config}/btn_save\"");
        WaitForFtp();
        GameRun.Do($"click {Datasync}/btn_save\"", PopupOk);
        WaitForFtp();
        Assert.Contains("\"Your data is already in sync.\"", GameRun.Do("tree \"UI Root/ui_popup_common\""));
        // Reads the uploaded file back directly: AES-256 decrypt, UTF-8 text, then JSON into
        // UserInfoData, whose coin must be the seeded 30.
        Assert.Equal(30, JsonHelper.DeserializeObject<UserInfoData>(System.Text.Encoding.UTF8.GetString(
            CryptUtil.AesDecrypt(server.DownloadBytes("local-player_userinfo.dat"), "<AES_KEY>", 256))).item.coin);
        GameRun.Do(PopupOk, $"click {Datasync}/btn_close\"", "wait 1");

        // Local changes after the upload: coin 30 to 5, star 9 to 2, cards to the left; the load
        // must undo all three.
        AppManager.Instance.SetCoinAdd(-25);
        AppManager.Instance.SetStarAdd(-7);
        GameRun.Do($"click {Config}/CardPos/Left\"", $"click {Config}/btn_save\"");
        WaitForFtp();
        GameRun.Do($"click {Datasync}/btn_load\"", PopupOk, PopupOk, $"click {Datasync}/btn_close\"", "wait 1");
        string top = GameRun.Do("tree \"UI Root/TopPanel\"");
        Assert.Contains("Coin\n    Label \"30\"", top);
        Assert.Contains("Label \"9\"", top);
        Assert.Equal(30, AppManager.Instance.UserItem.coin);
        Assert.Equal(300f, GameObject.Find("UI Root/CardParent/CardManager/BackCard").transform.localPosition.x); // the loaded right-hand layout, at once
    }

    [Fact]
    public void CloudSaveWithServerDownFailsConnection()
    {
        GameRun.StartInLobby();
        GameRun.Do(CloseMissionBoard, "wait 1");
        // A platform and ID are already set, so save starts a transfer at once with no picker.
        AppManager.Instance.UserSystem.syncPlatform = PLATFORM_KIND.GoogleGames;
        AppManager.Instance.UserSystem.syncID = "g:1";
        // Kept before the override and restored in finally, so a failed wait does not leave later
        // tests pointed at the dead port.
        string host = FtpHost;
        // Port 1 on loopback, where the test expects the connection to be refused.
        Environment.SetEnvironmentVariable("FTP_HOST", "ftp://127.0.0.1:1");
        try
        {
            GameRun.Do("click \"UI Root/BotUI/LobbyIcons/Setting\"", "wait 1", $"click {Config}/btn_save\"");
            WaitForFtp();
        }
        finally { Environment.SetEnvironmentVariable("FTP_HOST", host); }
        Assert.Contains("ui_text \"Connection failed.\"", GameRun.Do("tree \"UI Root/ui_popup_common\""));
        GameRun.Do(PopupOk, "wait 1");
        Assert.Equal("ui_popup_config", GameRun.Popup);
    }

    // The game's FTP host setting, pointed at the local server (.ci/ftp-start) unless it is set.
    static string FtpHost
    {
        get
        {
            // Written back into the environment rather than only returned, so the game reads the
            // same host as the test's FtpClient.
            if (Environment.GetEnvironmentVariable("FTP_HOST") == null)
                Environment.SetEnvironmentVariable("FTP_HOST", "ftp://127.0.0.1:2121");
            return Environment.GetEnvironmentVariable("FTP_HOST");
        }
    }

    // The transfer runs on a thread of its own: frames pass while it works, up to a bound.
    static void WaitForFtp()
    {
        GameRun.Do("wait 0.1");
        // Up to 300 rounds of 10 ms real sleep plus 0.1 s of game time each, about 3 s and 30 s in
        // all, while the progress popup stays on top.
        for (int i = 0; i < 300 && GameRun.Popup == "ui_popup_progress"; i++)
        {
            Thread.Sleep(10);
            GameRun.Do("wait 0.1");
        }
        // Fails if the progress popup is still up at the bound, so a hung transfer does not let
        // the test go on.
        Assert.NotEqual("ui_popup_progress", GameRun.Popup);
    }
}
