using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game the way the host does, in a save folder of its own, and types host commands.
/// </summary>
public static class GameRun
{
    public static string Data { get; private set; }

    /// <summary>A new, empty save folder, or the one given to start again with the same save.</summary>
    public static string Start(string dataDir = null)
    {
        Data = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        return GameHost.Start(Data);
    }

    /// <summary>Runs host command lines and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(GameHost.Run));
    }

    /// <summary>
    /// A returning player in the lobby: the tutorial is done and today's daily reward is taken,
    /// so no first-launch panel or daily popup stands in the way.
    /// </summary>
    public static string StartInLobby(Action<AppManager> setUp = null)
    {
        string output = Start();
        output += Do("wait 1");
        AppManager app = AppManager.Instance;
        app.SetTutorialIndex();
        app.SetDailyRewardTime(app.Now.AddDays(1).Ticks);
        setUp?.Invoke(app);
        app.UserInfoSave();
        return output + Do("wait 9");
    }

    /// <summary>The host command that clicks this object: "name#N" is the N-th active child of that name.</summary>
    public static string Click(Transform t)
    {
        return "click \"" + GameHost.PathOf(t) + "\"";
    }

    public static GAME_STATUS Stage
    {
        get { return (GAME_STATUS)UnityEngine.Object.FindObjectOfType<StageManager>().CurrentState; }
    }

    /// <summary>The open popup's prefab name, or null.</summary>
    public static string Popup
    {
        get { UIPopupBase p = UIPopupBase.CurrentPopup(); return p == null ? null : p.name; }
    }
}
