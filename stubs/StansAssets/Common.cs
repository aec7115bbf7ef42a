// Stand-in for Stan's Assets common code (namespaces SA.Common.Pattern, SA.Common.Util,
// SA.Common.Models): the MonoBehaviour singleton the plugins use, the id factory (next ids kept in
// PlayerPrefs, as the plugin does, so they stay unique across restarts) and the result type.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		// Made on first use on a new GameObject that survives scene loads.
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
				return _instance;
			}
		}
	}
}

namespace SA.Common.Util
{
	public static class IdFactory
	{
		const string Key = "SA.Common.Util.IdFactory.NextId";

		public static int NextId
		{
			get
			{
				int id = PlayerPrefs.GetInt(Key, 0) + 1;
				PlayerPrefs.SetInt(Key, id);
				return id;
			}
		}
	}
}

namespace SA.Common.Models
{
	public class Result
	{
		public bool IsSucceeded { get; protected set; }
	}
}
