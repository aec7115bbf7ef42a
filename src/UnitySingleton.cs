using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the live component of type T. A T already in the scene is
/// used as it is; only when none exists is a GameObject named after T created for it. Init runs
/// once per instance, on its first Instance access. A destroyed instance compares equal to null,
/// so the next Instance finds or creates a new one.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
{
    private static T _instance;

    private bool _isInit;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                T instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // Only the objects created here are kept across scene loads (AppManager,
                    // DataManager, SoundManager... made in the Intro and used in the Lobby).
                    // Singletons placed in a scene with their hierarchy (CardManager, BotUI...)
                    // stay in their scene and go with it.
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }

                // Set before Init, so an Init that reaches Instance again gets this one.
                _instance = instance;
                if (!instance._isInit)
                {
                    instance._isInit = true;
                    instance.Init();
                }
            }

            return _instance;
        }
    }

    protected virtual void Init()
    {
    }
}
