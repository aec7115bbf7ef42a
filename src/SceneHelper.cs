/*
 * Static wrappers over Unity's SceneManager. They query the active scene or its build index, and
 * load scenes by build index or name. A load either replaces the open scenes (Single mode) or adds
 * to them (Additive), at once or through an AsyncOperation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneHelper
{
    /// <summary>
    /// A scene not in the build settings has buildIndex -1, so IsActiveScene(-1) is true for it.
    /// </summary>
    public static bool IsActiveScene(int build_index)
    {
        return GetActiveSceneIndex() == build_index;
    }

    public static Scene GetActiveScene()
    {
        return SceneManager.GetActiveScene();
    }

    public static int GetActiveSceneIndex()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    /// <summary>
    /// Synchronous LoadScene finishes loading on the next frame, not inside this call.
    /// </summary>
    public static void LoadScene(int build_index)
    {
        SceneManager.LoadScene(build_index);
    }

    public static void LoadScene(string scene_name)
    {
        SceneManager.LoadScene(scene_name);
    }

    public static void LoadSceneAdd(int build_index)
    {
        SceneManager.LoadScene(build_index, LoadSceneMode.Additive);
    }

    public static void LoadSceneAdd(string scene_name)
    {
        SceneManager.LoadScene(scene_name, LoadSceneMode.Additive);
    }

    public static AsyncOperation LoadSceneAsync(int build_index)
    {
        return SceneManager.LoadSceneAsync(build_index);
    }

    public static AsyncOperation LoadSceneAsync(string scene_name)
    {
        return SceneManager.LoadSceneAsync(scene_name);
    }

    public static AsyncOperation LoadSceneAddAsync(int build_index)
    {
        return SceneManager.LoadSceneAsync(build_index, LoadSceneMode.Additive);
    }

    public static AsyncOperation LoadSceneAddAsync(string scene_name)
    {
        return SceneManager.LoadSceneAsync(scene_name, LoadSceneMode.Additive);
    }

    /// <summary>
    /// Unloading is asynchronous; the scene is gone only once the returned operation is done.
    /// </summary>
    public static AsyncOperation UnloadScene(int build_index)
    {
        return SceneManager.UnloadSceneAsync(build_index);
    }
}
