// Stand-in for Unity's UnityEngine.PlayerPrefs: keys kept in PlayerPrefs.json under
// Application.persistentDataPath, written on every change so they survive a restart of the host.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store _store;
		static string _file;

		static Store Prefs
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (_store == null || file != _file)
				{
					_file = file;
					_store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
				}
				return _store;
			}
		}

		/// <summary>
		/// Every setter writes the file at once, unlike Unity, which keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; Save(); }

		public static void SetFloat(string key, float value) { Remove(key); Prefs.floats[key] = value; Save(); }

		public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Prefs.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float v;
			return Prefs.floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Prefs.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			Store s = Prefs;
			return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key) { Remove(key); Save(); }

		public static void DeleteAll()
		{
			Store s = Prefs;
			s.ints.Clear();
			s.floats.Clear();
			s.strings.Clear();
			Save();
		}

		public static void Save()
		{
			Store s = Prefs;
			File.WriteAllText(_file, JsonConvert.SerializeObject(s, Formatting.Indented));
		}

		static void Remove(string key)
		{
			Store s = Prefs;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
		}

		internal static void Reset()
		{
			_store = null;
			_file = null;
		}
	}
}
