/// <summary>
/// Build indices of the scenes (AppScene names the first two: IntroScene 0, MainScene 1).
/// </summary>
public enum SceneName
{
    Intro = 0,
    Lobby = 1,
    GameGui = 2,
}

/// <summary>
/// Scene ids as build indices, so SceneHelper.LoadScene(int) loads them as they are.
/// </summary>
public static class SceneType
{
    public const int SCENE_TITLE = (int)SceneName.Intro;
}
