/*
 * Android device helper singleton. Init fetches the Unity player's current Activity through the
 * JNI bridge, and RunOnUiThread posts actions to that Activity's UI thread. The getters read
 * Unity's SystemInfo, caching the device identifier after its first non-empty read. The push token
 * is only stored and returned.
 */
using UnityEngine;

public class NativeManager : UnitySingleton<NativeManager>
{
    private AndroidJavaObject mainActivity;
    public AndroidJavaObject MainActivity
    {
        get { return mainActivity; }
    }

    private string device_id;
    [SerializeField]
    private string push_token;

    protected override void Init()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mainActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    private void RunOnUiThread(System.Action runnable)
    {
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(runnable));
    }

    public string GetPlatformID()
    {
        return GetDeviceID();
    }

    public string GetDeviceID()
    {
        // An empty identifier is not cached, so the lookup repeats on the next call.
        if (string.IsNullOrEmpty(device_id))
        {
            device_id = SystemInfo.deviceUniqueIdentifier;
        }
        return device_id;
    }

    public string GetOSVersion()
    {
        return SystemInfo.operatingSystem;
    }

    public string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    public void SetPushToken(string token)
    {
        push_token = token;
    }

    public string GetPushToken()
    {
        return push_token;
    }

}
