// Stand-in for Firebase Realtime Database (namespace Firebase.Database): reads serve the JSON tree in
// stubs/Firebase/database.json beside the program (the remote config), read afresh on every query and
// answered on the main loop at the start of the next frame. A missing or broken file faults the task.
using System.IO;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
	public sealed class FirebaseDatabase
	{
		static readonly FirebaseDatabase _default = new FirebaseDatabase();

		public static FirebaseDatabase DefaultInstance
		{
			get { return _default; }
		}

		public DatabaseReference RootReference
		{
			get { return new DatabaseReference(string.Empty); }
		}
	}

	public sealed class DatabaseReference
	{
		readonly string _path;

		internal DatabaseReference(string path)
		{
			_path = path;
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(_path + "/" + pathString);
		}

		public MainLoopTask<DataSnapshot> GetValueAsync()
		{
			string path = _path;
			return MainLoopTask<DataSnapshot>.Run(() =>
			{
				string file = Path.Combine(System.AppContext.BaseDirectory, "stubs/Firebase/database.json");
				return new DataSnapshot(DataSnapshot.Select(JToken.Parse(File.ReadAllText(file)), path));
			});
		}
	}

	public sealed class DataSnapshot
	{
		readonly JToken _token;

		internal DataSnapshot(JToken token)
		{
			_token = token;
		}

		// Firebase paths: '/'-separated, empty segments ignored; array elements are children "0", "1", ...
		internal static JToken Select(JToken token, string path)
		{
			foreach (string key in path.Split('/'))
			{
				if (token == null || key.Length == 0) continue;
				if (token is JObject obj) token = obj[key];
				else if (token is JArray array && int.TryParse(key, out int index) && index >= 0 && index < array.Count) token = array[index];
				else token = null;
			}
			return token == null || token.Type == JTokenType.Null ? null : token;
		}

		public DataSnapshot Child(string path)
		{
			return new DataSnapshot(Select(_token, path));
		}

		// A leaf gives its value (long, double, string or bool, as Firebase does), a missing node null;
		// nothing reads a whole subtree this way, so one gives its JSON node as it is.
		public object Value
		{
			get
			{
				if (_token == null) return null;
				if (_token is JValue value) return value.Type == JTokenType.Integer ? System.Convert.ToInt64(value.Value) : value.Value;
				return _token.ToObject<object>();
			}
		}

		public string GetRawJsonValue()
		{
			return _token == null ? null : _token.ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
