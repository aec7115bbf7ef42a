using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class ResourceHelper : UnitySingleton<ResourceHelper>
{
    private Dictionary<string, UnityEngine.Object> cacheResDic = new Dictionary<string, UnityEngine.Object>();
    private Dictionary<string, UnityEngine.Object> cacheBundleDic = new Dictionary<string, UnityEngine.Object>();

    protected override void Init()
    {
    }

    public static void ClearCache()
    {
        ResourceHelper instance = Instance;
        if (instance != null)
        {
            instance.cacheResDic.Clear();
            instance.cacheBundleDic.Clear();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            Debug.Log("Clear");
        }
    }

    /// <summary> 리소스 폴더에서 로드함 </summary>
    public static UnityEngine.Object LoadObject(string path)
    {
        UnityEngine.Object unitObj = null;

        ResourceHelper instance = Instance;
        if (instance != null)
        {
            if (instance.cacheResDic.ContainsKey(path))
            {
                unitObj = instance.cacheResDic[path];
            }
            else
            {
                unitObj = Resources.Load(path);
                if (unitObj != null)
                    instance.cacheResDic.Add(path, unitObj);
                else
                    Debug.Log("fail Asset : " + path);
            }
        }
        return unitObj;
    }

    public static void UnLoadObject(string path)
    {
        ResourceHelper instance = Instance;
        if (instance != null && instance.cacheResDic.ContainsKey(path))
        {
            UnityEngine.Object obj = instance.cacheResDic[path];
            instance.cacheResDic.Remove(path);
            Resources.UnloadAsset(obj);
        }
    }

    public static GameObject LoadAssetPrefab(string path)
    {
        return LoadObject(path) as GameObject;
    }

    public static string LoadAssetText(string path)
    {
        TextAsset textAsset = LoadObject(path) as TextAsset;
        if (textAsset != null)
            return textAsset.text;
        return null;
    }

    public static byte[] LoadAssetBytes(string path)
    {
        TextAsset textAsset = LoadObject(path) as TextAsset;
        if (textAsset != null)
            return textAsset.bytes;
        return null;
    }

    public static Texture2D LoadAssetTexture(string path)
    {
        return LoadObject(path) as Texture2D;
    }

    /// <summary> AB 리소스를 로드함 </summary>
    public static UnityEngine.Object LoadBundleAsset(string bundleName, string assetName)
    {
        var instance = Instance;
        if (instance != null)
        {
            string keyName = bundleName + ":" + assetName;
            if (instance.cacheBundleDic.ContainsKey(keyName))
            {
                return instance.cacheBundleDic[keyName];
            }
            else
            {
                UnityEngine.Object asset = AssetBundleManager.Instance.LoadAsset(bundleName, assetName);
                if (asset != null)
                {
                    if (asset.GetType() == typeof(TextAsset))
                    {
                        TextAsset textAsset = asset as TextAsset;
                        byte[] headerBytes = AssetBundleManager.AssetDecrypt(textAsset.bytes);
                        if (AssetBundleManager.IsHeaderAssetBundle(headerBytes) == true)
                        {
                            AssetBundle headerAssetBundle = AssetBundle.LoadFromMemory(headerBytes);
                            UnityEngine.Object headerAsset = headerAssetBundle.mainAsset;
                            headerAssetBundle.Unload(false);
                            instance.cacheBundleDic.Add(keyName, headerAsset);
                            return headerAsset;
                        }
                    }

                    instance.cacheBundleDic.Add(keyName, asset);
                    return asset;
                }
            }
        }
        return null;
    }

    public static void LoadBundleAssetAsync(string bundleName, string assetName, Action<UnityEngine.Object> onFinishLoad)
    {
        UnityEngine.Object mainAsset = null;
        ResourceHelper instance = Instance;
        if (instance != null)
        {
            string keyName = bundleName + ":" + assetName;
            if (instance.cacheBundleDic.ContainsKey(keyName))
            {
                mainAsset = instance.cacheBundleDic[keyName];
                if (onFinishLoad != null)
                    onFinishLoad(mainAsset);
                return;
            }
            else
            {
                AssetBundleManager.Instance.LoadAssetAsync(bundleName, assetName, delegate(UnityEngine.Object asset)
                {
                    if (asset != null)
                    {
                        if (asset.GetType() == typeof(TextAsset))
                        {
                            TextAsset textAsset = asset as TextAsset;
                            byte[] headerBytes = AssetBundleManager.AssetDecrypt(textAsset.bytes);
                            if (AssetBundleManager.IsHeaderAssetBundle(headerBytes) == true)
                            {
                                AssetBundle headerAssetBundle = AssetBundle.LoadFromMemory(headerBytes);
                                mainAsset = headerAssetBundle.mainAsset;
                                headerAssetBundle.Unload(false);
                                instance.cacheBundleDic[keyName] = mainAsset;
                                if (onFinishLoad != null)
                                    onFinishLoad(mainAsset);
                                return;
                            }
                        }

                        mainAsset = asset;
                        instance.cacheBundleDic[keyName] = mainAsset;
                    }

                    if (onFinishLoad != null)
                        onFinishLoad(mainAsset);

                });
            }
        }
    }


}
