using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with the names hashed and the values encrypted, so neither can be read or edited
/// in the prefs file. What is set reads back the same, also after a restart; a missing key gives
/// the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
    private const string CryptKey = "EncryptedPlayerPrefs";

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return HasKey(key) ? int.Parse(GetString(key), CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return HasKey(key) ? float.Parse(GetString(key), CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        byte[] encrypted = CryptUtil.AesEncrypt(Encoding.UTF8.GetBytes(value), CryptKey, 256);
        PlayerPrefs.SetString(HashKey(key), System.Convert.ToBase64String(encrypted));
    }

    public static string GetString(string key, string defaultValue = "")
    {
        if (!HasKey(key))
        {
            return defaultValue;
        }
        byte[] encrypted = System.Convert.FromBase64String(PlayerPrefs.GetString(HashKey(key)));
        return Encoding.UTF8.GetString(CryptUtil.AesDecrypt(encrypted, CryptKey, 256));
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(HashKey(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(HashKey(key));
    }

    private static string HashKey(string key)
    {
        return CryptUtil.GetMD5HashString(CryptKey + key);
    }
}
