// Stand-in for Unity's UnityEngine.Resources: loads from Headless.ResourcesPath (paths case-insensitive; a folder named in the exact case wins).
// .json/.txt/.bytes give a TextAsset; a .prefab description gives a GameObject template (an asset: never
// active, Instantiate gives a live blank-art copy); an empty .wav/.mp3/.ogg gives a blank AudioClip and
// a .png/.jpg a blank Texture2D named after the file; nothing there gives null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] Order = { ".prefab", ".json", ".txt", ".bytes", ".png", ".jpg", ".wav", ".mp3", ".ogg" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string[] segs = Split(path);
			if (segs.Length == 0)
				return null;
			string dir = Folder(segs, segs.Length - 1);
			if (dir == null)
				return null;
			string last = segs[segs.Length - 1];
			IEnumerable<string> files = Directory.GetFiles(dir)
				.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
				.OrderBy(f => Rank(f)).ThenBy(f => f, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Object asset = Asset(file);
				if (!(asset is null) && systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		// Every asset of type T in the folder and its subfolders.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string[] segs = Split(path);
			string dir = Folder(segs, segs.Length);
			List<T> found = new List<T>();
			if (dir == null)
			{
				T one = Load<T>(path);
				if (!(one is null))
					found.Add(one);
				return found.ToArray();
			}
			foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				T asset = Asset(file) as T;
				if (!(asset is null))
					found.Add(asset);
			}
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		internal static void Reset()
		{
			_cache.Clear();
		}

		static string[] Split(string path)
		{
			return path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		static int Rank(string file)
		{
			int i = Array.IndexOf(Order, Path.GetExtension(file).ToLowerInvariant());
			return i < 0 ? Order.Length : i;
		}

		// The folder named by the first count segments, matched without regard to case.
		static string Folder(string[] segs, int count)
		{
			string dir = Headless.ResourcesPath;
			if (!Directory.Exists(dir))
				return null;
			for (int i = 0; i < count; i++)
			{
				string next = Directory.GetDirectories(dir)
					.Where(d => string.Equals(Path.GetFileName(d), segs[i], StringComparison.OrdinalIgnoreCase))
					.OrderBy(d => Path.GetFileName(d) == segs[i] ? 0 : 1).ThenBy(d => d, StringComparer.Ordinal).FirstOrDefault();
				if (next == null)
					return null;
				dir = next;
			}
			return dir;
		}

		static Object Asset(string file)
		{
			Object asset;
			if (_cache.TryGetValue(file, out asset))
				return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": asset = Prefab.Parse(name, File.ReadAllLines(file)); break;
				case ".json":
				case ".txt":
				case ".bytes": asset = new TextAsset(name, File.ReadAllBytes(file)); break;
				case ".wav":
				case ".mp3":
				case ".ogg": asset = new AudioClip { name = name }; break;
				case ".png":
				case ".jpg": asset = new Texture2D(2, 2, TextureFormat.RGB24, false) { name = name }; break;
				default: return null;
			}
			_cache[file] = asset;
			return asset;
		}
	}

	// Reads a prefab description (see the stand-in notes):
	//   line 1               root component type names
	//   child/path: Types    a child with components ("!inactive" makes it inactive)
	//   [child/]Type.field = path  a serialized field of a component of the root (or of that child) set to
	//                        the object at path (GameObject or component); a field that holds no object
	//                        reference gets the value read for its type (Type.field = 5, = HEARTHINT)
	//   child/path -> Method [argument]  a button the editor bound: the child gets a collider and a
	//                        UIButton calling Method of the root's script that has it
	//   "!fullscreen" in a child's types sizes its widget to the screen (a popup's background)
	//   # comment
	internal static class Prefab
	{
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		internal static GameObject Parse(string name, string[] lines)
		{
			GameObject root = new GameObject(name, false);
			root._asset = true;
			root._blank = true;
			bool first = true;
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.StartsWith("#"))
					continue;
				if (first)
				{
					first = false;
					AddComponents(root, line);
					continue;
				}
				if (line.Length == 0)
					continue;
				int arrow = line.IndexOf("->", StringComparison.Ordinal);
				int eq = line.IndexOf('=');
				int colon = line.IndexOf(':');
				if (arrow >= 0)
				{
					GameObject button = root._transform.Find(line.Substring(0, arrow).Trim())._go;
					string[] call = line.Substring(arrow + 2).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					string argument = call.Length > 1 ? call[1] : null;
					MonoBehaviour target = root._components.OfType<MonoBehaviour>().FirstOrDefault(c => UIButton.Find(c, call[0], argument) != null);
					if (target is null)
						throw new FormatException("Prefab " + name + ": no script of the root has " + call[0]);
					UIButton.Bind(button, target, call[0], argument);
				}
				else if (eq >= 0)
				{
					string left = line.Substring(0, eq).Trim();
					int dot = left.LastIndexOf('.');
					int slash = left.LastIndexOf('/', dot);
					GameObject ownerGo = slash < 0 ? root : root._transform.Find(left.Substring(0, slash))._go;
					Type type = Resolve(left.Substring(slash + 1, dot - slash - 1));
					string fieldName = left.Substring(dot + 1);
					Component owner = ownerGo.FindComponent(type);
					if (owner is null)
						throw new FormatException("Prefab " + name + ": " + ownerGo.name + " has no " + type.Name + " for '" + line + "'");
					FieldInfo field = FindField(type, fieldName);
					if (field == null)
						throw new FormatException("Prefab " + name + ": " + type.Name + " has no field " + fieldName);
					string right = line.Substring(eq + 1).Trim();
					object value;
					if (field.FieldType.IsEnum)
						value = Enum.Parse(field.FieldType, right);
					else if (!typeof(Object).IsAssignableFrom(field.FieldType))
						value = Convert.ChangeType(right, field.FieldType, CultureInfo.InvariantCulture);
					else
					{
						GameObject target = root._transform.Find(right)._go;
						value = field.FieldType == typeof(GameObject) ? (object)target : target.GetComponent(field.FieldType);
					}
					field.SetValue(owner, value);
				}
				else if (colon >= 0)
				{
					GameObject child = root._transform.Find(line.Substring(0, colon).Trim())._go;
					string types = line.Substring(colon + 1).Trim();
					if (types.StartsWith("!inactive"))
					{
						child._activeSelf = false;
						types = types.Substring("!inactive".Length);
					}
					bool fullScreen = types.Contains("!fullscreen");
					AddComponents(child, types.Replace("!fullscreen", ""));
					if (fullScreen)
						((UIWidget)(child.FindComponent(typeof(UIWidget)) ?? child.AddComponent(typeof(UIWidget)))).SetDimensions(Screen.width, Screen.height);
				}
				else
				{
					throw new FormatException("Prefab " + name + ": cannot read '" + line + "'");
				}
			}
			return root;
		}

		static void AddComponents(GameObject go, string names)
		{
			foreach (string n in names.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Type t = Resolve(n);
				if (go.FindComponent(t) is null)
					go.AddComponent(t);
			}
		}

		static FieldInfo FindField(Type t, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null)
					return f;
			}
			return null;
		}

		// A type name: the global namespace first, then UnityEngine, over all loaded assemblies.
		internal static Type Resolve(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found))
				return found;
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (string full in new[] { name, "UnityEngine." + name })
			{
				foreach (Assembly a in assemblies)
				{
					found = a.GetType(full, false);
					if (found != null)
						break;
				}
				if (found != null)
					break;
			}
			if (found == null || !typeof(Component).IsAssignableFrom(found))
				throw new FormatException("Prefab component type not found: " + name);
			_types[name] = found;
			return found;
		}
	}
}
