/*
 * Keeps a registry of loaded Unity asset bundles keyed by name, filled either from a local file or
 * from a UnityWebRequest download that Unity's versioned cache can serve. Individual assets are
 * then loaded out of those bundles, either synchronously or through a coroutine. Each entry is
 * wrapped in a reference counter: FreeAsset decrements it and removes the entry at zero, and
 * OnDestroy frees every entry. While a download is running, its request sits in a second
 * dictionary, so other callers asking for the same name wait for it instead of sending their own.
 * Static helpers derive bundle names from URLs, check for the Unity header, and wrap bytes as a
 * marker followed by AES data for file reading and writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// アセットバンドル管理クラス
/// </summary>
public sealed class AssetBundleManager : UnitySingleton<AssetBundleManager>
{
	/// <summary>
	/// アセットバンドルのHTTPリクエスト用のデリゲート
	/// </summary>
	/// <param name="success">アセットバンドルの取得に成功したかどうか. 失敗した場合はエラー内容をerror_msgに代入する.</param>
	public delegate void OnFinishDownload(bool success, string error_msg);

	/// <summary>
	/// アセットバンドルダウンロード時の進捗割合を通知するデリゲート
	/// </summary>
	/// <param name="progress">0 ~ 1</param>
	public delegate void OnDownloadProgress(float progress);

	/// <summary>
	/// 絵文字画像のアセットバンドル名
	/// </summary>
	public const string BundleNameEmoji = "AssetDirEmoji";

	/// <summary>
	/// アイコン画像のアセットバンドル名
	/// </summary>
	public const string BundleNameIcon = "AssetDirIcon";

	/// <summary>
	/// カード画像のアセットバンドル名
	/// </summary>
	public const string BundleNameIllust = "AssetDirIllust00{0}";

	/// <summary>
	/// JSONデータのアセットバンドル名
	/// </summary>
	public const string BundleNameJson = "AssetDirJson";

	/// <summary>
	/// ノベル画像のアセットバンドル名
	/// </summary>
	public const string BundleNameNovel = "AssetDirNovel";

	/// <summary>
	/// BGMのアセットバンドル名
	/// </summary>
	public const string BundleNameSndBGM = "AssetDirSndBGM";

	/// <summary>
	/// 効果音のアセットバンドル名
	/// </summary>
	public const string BundleNameSndEFT = "AssetDirSndEFT";

	/// <summary>
	/// スキル音のアセットバンドル名
	/// </summary>
	public const string BundleNameSndSkill = "AssetDirSndSkill";

	/// <summary>
	/// スタート音のアセットバンドル名
	/// </summary>
	public const string BundleNameSndStart = "AssetDirSndStart";

	/// <summary>
	/// UIサウンドのアセットバンドル名
	/// </summary>
	public const string BundleNameSndUI = "AssetDirSndUI";

	/// <summary>
	/// ボイスのアセットバンドル名
	/// </summary>
	public const string BundleNameSndV = "AssetDirSndV{0}";

	/// <summary>
	/// ステージ画像のアセットバンドル名
	/// </summary>
	public const string BundleNameStage = "AssetDirStage";

	/// <summary>
	/// ユニット画像のアセットバンドル名
	/// </summary>
	public const string BundleNameUnit = "AssetDirUnit00{0}";

	/// <summary>
	/// エフェクト画像のアセットバンドル名
	/// </summary>
	public const string BundleNameFX = "AssetDirFX";

	/// <summary>
	/// ゲーム実績表示用アセット
	/// </summary>
	public const string BundleNameGame = "AssetDirGame";

	/// <summary>
	/// プロローグ閲覧時用アセットバンドル名
	/// </summary>
	public const string BundleNamePrologue = "AssetDirPrologue";

	/// <summary>
	/// UI画像のアセットバンドル名
	/// </summary>
	public const string BundleNameUI = "AssetDirUI";

	/// <summary>
	/// Counts the users of one bundle; count starts at 0, so every loader calls Increase right
	/// after constructing it. SerializeField lets Unity serialize the private count.
	/// </summary>
	[Serializable]
	public class AssetBundleReference : IDisposable
	{
		public AssetBundleReference(AssetBundle bundle)
		{
			this.bundle = bundle;
			this.count = 0;
		}

		public int Increase()
		{
			return ++count;
		}

		public int Decrease()
		{
			count--;

			// Using <= 0 means extra Decrease calls still reach Dispose, e.g. Increase gives 1,
			// Decrease gives 0 and unloads, and a further Decrease gives -1 with nothing left to
			// unload.
			if (count <= 0)
				Dispose();

			return count;
		}

		public void Dispose()
		{
			if (bundle != null)
			{
				// Unload(false) drops the bundle but leaves assets already loaded from it alive.
				bundle.Unload(false);
				// Nulling the field makes Dispose repeatable and lets lookups see that the bundle
				// is gone.
				bundle = null;
			}
		}

		public AssetBundle bundle;
		[SerializeField]
		private int count;
	}

	/// <summary>
	/// Bundles by name; an entry whose bundle is null is reported as a failure by the download and
	/// file loaders.
	/// </summary>
	Dictionary<string, AssetBundleReference> assetReferenceDic = new Dictionary<string, AssetBundleReference>();
	/// <summary>
	/// Requests still in flight, keyed by bundle name; an entry exists only between Send and
	/// completion inside DownloadAssetBundle.
	/// </summary>
	Dictionary<string, UnityWebRequest> loadingAssetBunldeDic = new Dictionary<string, UnityWebRequest>();

	/// <summary>
	/// Marker written in front of encrypted data and checked by AssetDecrypt to tell encrypted
	/// files from plain ones.
	/// </summary>
	private const string FileCryptHeader = "CryptData";
	/// <summary>
	/// Used with key size 256 by both AssetEncrypt and AssetDecrypt, so the two must stay in step.
	/// </summary>
	private const string FileCryptKey = "FileCryptKeyFileCryptKeyFileCryp";
	
	/// <summary>
	/// 734003200 bytes is 700 × 1024 × 1024; Unity's cache evicts least recently used bundles
	/// beyond this limit.
	/// </summary>
	protected override void Init()
	{
		//ディスク容量を700メガに指定
		UnityEngine.Caching.maximumAvailableDiskSpace = 734003200;
	}

	/// <summary>
	/// アセットバンドルを取得します
	/// </summary>
	/// <param name="bundleName"></param>
	/// <returns></returns>
	public AssetBundle GetAssetBundle(string bundleName)
	{
		AssetBundleReference reference = null;
		// Null is returned both for unknown names and for entries whose bundle has already been
		// released.
		if (assetReferenceDic.TryGetValue(bundleName, out reference))
		{
			return reference.bundle;
		}

		return null;
	}

	/// <summary>
	/// アセットバンドルのダウンロード進捗度(0 ~ 1)を取得します
	/// </summary>
	/// <param name="bundleName"></param>
	/// <returns></returns>
	public float GetDownloadProgress(string bundleName)
	{
		float progress = 0;

		// Names that are not currently downloading report 0.
		if (loadingAssetBunldeDic.ContainsKey(bundleName))
		{
			UnityWebRequest request = loadingAssetBunldeDic[bundleName];
			if (request != null)
			{
				progress = Mathf.Clamp(request.downloadProgress, 0, 1);
			}
		}

		return progress;
	}

	/// <summary>
	/// エディター上でアセットバンドルを使用する場合に、必要なアセット情報をあらかじめ予約しておく
	/// </summary>
	public void LoadEditorAssetBundleList()
	{
	}

	/// <summary>
	/// そのバンドルがそこに存在するなら、別にロードせず頑張る
	/// </summary>
	/// <param name="bundleName"></param>
	/// <param name="bundlePath"></param>
	/// <returns></returns>
	public bool LoadAssetBundleFile(string bundleName, string bundlePath)
	{
		// キャッシュにバンドル情報があるなら、再度ロードせず、そちらを使用
		if (assetReferenceDic.ContainsKey(bundleName))
		{
			// A name already registered returns true without loading again and without raising its
			// count; it returns false only if that entry was already released.
			if (assetReferenceDic[bundleName].bundle == null)
				return false;
		}
		else
		{
			// LoadFromFile gives null when the file can't be read as a bundle, and then nothing is
			// registered.
			AssetBundle assetBundle = AssetBundle.LoadFromFile(bundlePath);
			if (assetBundle == null)
				return false;

			if (assetReferenceDic.ContainsKey(bundleName))
			{
				assetReferenceDic[bundleName].Increase();
			}
			else
			{
				AssetBundleReference assetReference = new AssetBundleReference(assetBundle);
				assetReferenceDic.Add(bundleName, assetReference);
				assetReference.Increase();
			}
		}

		return true;
	}

	/// <summary>
	/// アセットバンドルを指定しURLからダウンロードする
	/// ダウンロード時に指定バージョンがキャッシュされていたらキャッシュから取得
	/// </summary>
	/// <param name="bundleName">バンドル名</param>
	/// <param name="url">URL</param>
	/// <param name="version">バージョンコード オーバーロードされた場合は２以降のバージョン指定</param>
	/// <param name="onFinishDownload">成功/失敗時に行う折り返し</param>
	/// <param name="onDownloadProgress">進捗表示</param>
	/// <returns></returns>
	public IEnumerator DownloadAssetBundle(string bundleName, string url, uint version = 1, OnFinishDownload onFinishDownload = null, OnDownloadProgress onDownloadProgress = null)
	{
		// 既にキャッシュがある場合はそちらを使用する.
		if (assetReferenceDic.ContainsKey(bundleName))
		{
			// An already registered name completes at once without touching its reference count.
			if (assetReferenceDic[bundleName].bundle != null)
			{
				if (onFinishDownload != null)
					onFinishDownload(true, null);
			}
			else
			{
				string error_msg = "Downloaded data but the actual data is null.";
				if (onFinishDownload != null)
					onFinishDownload(false, error_msg);
			}
			yield break;
		}

		// ロード中だったら待つ.
		if (loadingAssetBunldeDic.ContainsKey(bundleName))
		{
			// Another coroutine is downloading this name; poll once per frame until it removes its
			// request, forwarding its progress.
			while (true)
			{
				if (!loadingAssetBunldeDic.ContainsKey(bundleName))
					break;

				if (onDownloadProgress != null)
					onDownloadProgress(GetDownloadProgress(bundleName));
                
				yield return null;
			}
            
			// The other download may have failed and left no entry, so the result is read back
			// from the registry.
			bool is_success = false;
			string error_msg = null;
			if (assetReferenceDic.ContainsKey(bundleName) && assetReferenceDic[bundleName].bundle != null)
			{
				is_success = true;
			}
			else
			{
				is_success = false;
				error_msg = "Downloaded data but the actual data is null.";
			}

			if (onFinishDownload != null)
				onFinishDownload(is_success, error_msg);

			yield break;
		}

		// このURLのアセットバンドルがキャッシュされている場合はキャッシュから取得する.
		while (!UnityEngine.Caching.ready)
		{
			yield return null;
		}
		// The version is cast to int for the cache query; version 1 is the default.
		int cache_version = (int)version;
		if (UnityEngine.Caching.IsVersionCached(url, cache_version))
		{
			// Refreshes the cached copy's last-used time so eviction under the disk limit keeps
			// it.
			UnityEngine.Caching.MarkAsUsed(url, cache_version);
		}

		// リクエスト実行.
		using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(url, version, 0))
		{
			AsyncOperation async = request.Send();
			// Registered in the same frame as Send, so callers arriving later wait in the branch
			// above instead of sending a second request.
			loadingAssetBunldeDic.Add(bundleName, request);

			// リクエストが終了するまで待つ.
			if (onDownloadProgress == null)
			{
				yield return async;
			}
			else
			{
				while (!async.isDone)
				{
					// NOTE : async.progress は 0.9 で強制的に止まるようです
					yield return null;

					// Reported after each yield, so the last call comes once the request is done.
					onDownloadProgress(async.progress);
				}
			}

			// Removed before the error check so that waiting callers wake up whether the download
			// failed or succeeded.
			loadingAssetBunldeDic.Remove(bundleName);

			// On error nothing is registered, so a later call for the same name tries again.
			if (request.isError)
			{
				if (onFinishDownload != null)
					onFinishDownload(false, request.error);

				yield break;
			}

			// リクエストからアセットバンドルを取得する.
			AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(request);

			if (assetBundle == null)
			{
				if (onFinishDownload != null)
					onFinishDownload(false, "Downloaded assetbundle is null");

				yield break;
			}

			// The using block disposes the request, but the bundle taken from it stays registered
			// with count 1.
			AssetBundleReference assetReference = new AssetBundleReference(assetBundle);
			assetReferenceDic.Add(bundleName, assetReference);
			assetReference.Increase();

			if (onFinishDownload != null)
				onFinishDownload(true, null);
		}
	}

	/// <summary>
	/// アセット取得
	/// </summary>
	/// <param name="bundleName"></param>
	/// <param name="assetName"></param>
	/// <returns></returns>
	public UnityEngine.Object LoadAsset(string bundleName, string assetName)
	{
		// Returns null when the name is unknown or the asset isn't in the bundle; the registered
		// bundle must still be loaded.
		if (assetReferenceDic.ContainsKey(bundleName) && assetReferenceDic[bundleName].bundle.Contains(assetName))
		{
			return assetReferenceDic[bundleName].bundle.LoadAsset(assetName);
		}
		return null;
	}

	/// <summary>
	/// Coroutine form: yields on LoadAssetAsync and always invokes the callback, passing null when
	/// the asset wasn't found.
	/// </summary>
	public IEnumerator LoadAsset(string bundleName, string assetName, Action<UnityEngine.Object> onFinishLoad)
	{
		UnityEngine.Object ret = null;

		if (assetReferenceDic.ContainsKey(bundleName) && assetReferenceDic[bundleName].bundle.Contains(assetName))
		{
			AssetBundleRequest async = assetReferenceDic[bundleName].bundle.LoadAssetAsync(assetName);
			yield return async;
			ret = async.asset;
		}

		if (onFinishLoad != null)
			onFinishLoad(ret);
	}

	/// <summary>
	/// アセット取得
	/// </summary>
	/// <param name="bundleName"></param>
	/// <param name="assetName"></param>
	/// <returns></returns>
	public void LoadAssetAsync(string bundleName, string assetName, Action<UnityEngine.Object> onFinishLoad)
	{
		// Runs on this singleton's MonoBehaviour, so the load stops if the object is destroyed.
		this.StartCoroutine(LoadAsset(bundleName, assetName, onFinishLoad));
	}

	/// <summary>
	/// 指定したアセットバンドルの中に入っているメイン情報を取得する
	/// </summary>
	/// <param name="bundleName"></param>
	/// <returns></returns>
	public UnityEngine.Object GetAssetBundleMainAsset(string bundleName)
	{
		// The dictionary indexer throws KeyNotFoundException for names that aren't registered.
		return assetReferenceDic[bundleName].bundle.mainAsset;
	}

	/// <summary>
	/// 保持している全アセットバンドルを開放 / 破棄
	/// </summary>
	public void FreeAllAssets()
	{
		// Keys are copied first because FreeAsset removes entries, and changing a dictionary while
		// enumerating it throws; each entry is decremented only once, so entries with a count
		// above 1 survive.
		var keys = new List<string>();
		foreach (KeyValuePair<string, AssetBundleReference> item in assetReferenceDic)
		{
			keys.Add(item.Key);
		}

		foreach (string item in keys)
		{
			FreeAsset(item);
		}
	}


	public void FreeAsset(string item)
	{
		if (assetReferenceDic.ContainsKey(item))
		{
			AssetBundleReference reference = assetReferenceDic[item];
			if (reference.Decrease() <= 0)
			{
				if (assetReferenceDic[item].bundle)
					assetReferenceDic[item].bundle.Unload(true);

				// The entry leaves the registry only once its count reaches zero.
				assetReferenceDic.Remove(item);
			}
		}
	}

	void OnDestroy()
	{
		FreeAllAssets();
	}


	/// <summary>
	/// URLからアセットバンドルかどうか判定する
	/// </summary>
	/// <param name="url"></param>
	/// <returns></returns>
	public static bool IsAssetBundle(string url)
	{
		// The match must be past index 0, e.g. "a.unity3d" finds it at 1 and is true, while
		// ".unity3d" alone finds it at 0 and is false.
		if (url.LastIndexOf(".unity3d") > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// URLからバンドル名を取得する
	/// </summary>
	/// <param name="url"></param>
	/// <returns></returns>
	public static string GetBundleName(string url)
	{
		if (IsAssetBundle(url))
		{
			string name = Path.GetFileName(url);
			// e.g. "dir/AssetDirUI_Android.unity3d" gives "AssetDirUI"; other URLs just lose their
			// extension.
			return name.Replace("_Android.unity3d", string.Empty);
		}
		else
		{
			return Path.GetFileNameWithoutExtension(url);
		}
	}

	/// <summary>
	/// バイナリデータのヘッダー判定
	/// </summary>
	/// <param name="dataBytes"></param>
	/// <returns></returns>
	public static bool IsHeaderAssetBundle(byte[] dataBytes)
	{
		if (dataBytes == null)
			return false;

		// ヘッダがunityかどうか判定
		byte[] eye_catch = System.Text.Encoding.Default.GetBytes("Unity");
		// Data must be strictly longer than the 5-byte marker for the header check to run.
		if (dataBytes.Length <= eye_catch.Length)
			return false;

		for (int i = 0; i < eye_catch.Length; i++)
		{
			if (dataBytes[i] != eye_catch[i])
				return false;
		}

		return true;
	}

	/// <summary>
	/// バイナリデータを暗号化
	/// </summary>
	/// <param name="dataBytes"></param>
	public static byte[] AssetEncrypt(byte[] dataBytes)
	{
		// マーク追加
		byte[] eye_catch = System.Text.Encoding.Default.GetBytes(FileCryptHeader);

		// データを暗号化
		byte[] encryptBytes = CryptUtil.AesEncrypt(dataBytes, FileCryptKey, 256);

		// データ配置
		MemoryStream memStream = new MemoryStream();
		// Layout is the marker bytes followed by the AES output, which AssetDecrypt splits by the
		// marker's length.
		memStream.Write(eye_catch, 0, eye_catch.Length);
		memStream.Write(encryptBytes, 0, encryptBytes.Length);
		memStream.Flush();
		byte[] retData = memStream.ToArray();
		memStream.Close();
		memStream = null;

		return retData;
	}

	/// <summary>
	/// バイナリデータを復号化
	/// </summary>
	/// <param name="dataBytes"></param>
	public static byte[] AssetDecrypt(byte[] dataBytes)
	{
		if (dataBytes == null)
			return null;

		// ヘッダが暗号化マークでない場合はスルー
		byte[] eye_catch = System.Text.Encoding.UTF8.GetBytes(FileCryptHeader);
		int length = dataBytes.Length;
		// Data too short to hold the marker, or not starting with it, is returned unchanged, so
		// plain files pass through.
		if (length <= eye_catch.Length)
			return dataBytes;
		for (int i = 0; i < eye_catch.Length; i++)
		{
			if (dataBytes[i] != eye_catch[i])
				return dataBytes;
		}

		// Copies only the bytes after the marker, giving the raw AES input.
		MemoryStream memStream = new MemoryStream(dataBytes, eye_catch.Length, length - eye_catch.Length);
		byte[] encryData = memStream.ToArray();
		memStream.Close();
		memStream = null;

		return CryptUtil.AesDecrypt(encryData, FileCryptKey, 256);
	}


	/// <summary>
	/// FileMode.Create replaces any existing file at path.
	/// </summary>
	public static void FileWriteAssetEncrypt(string path, byte[] bundleData)
	{
		byte[] encryptData = AssetEncrypt(bundleData);

		var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
		fs.Write(encryptData, 0, encryptData.Length);
		fs.Flush();
		fs.Close();
		fs = null;
		encryptData = null;
	}

	public static byte[] FileReadAssetDecrypt(string path)
	{
		// The whole file is read into memory and passed to AssetDecrypt, so unencrypted files come
		// back as they were.
		var fs = new FileStream(path, FileMode.Open, FileAccess.Read);
		if (fs != null)
		{
			byte[] encryptData = new byte[fs.Length];
			fs.Read(encryptData, 0, encryptData.Length);
			fs.Close();
			fs = null;

			return AssetDecrypt(encryptData);
		}
		return null;
	}
}
