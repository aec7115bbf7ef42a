// The host's core, shared by Program and the tests: starts the game on the stand-in engine and
// runs one command line at a time, returning what it printed. Time only moves on commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	public static bool Stopped { get; private set; }

	public static string Start(string dataDir, int scene = 0) => Capture(() =>
	{
		Stopped = false;
		Headless.Reset(dataDir);
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Headless.Step();
	});

	public static string Run(string commandLine)
	{
		var words = Split(commandLine);
		if (words.Count == 0 || words[0].StartsWith("#"))
			return "";
		return Capture(() => Execute(words[0], words.Skip(1).ToArray()));
	}

	static void Execute(string command, string[] a)
	{
		switch (command)
		{
			case "wait": Headless.StepSeconds(Parse<float>(Arg(a, 0))); break;
			case "frames": Headless.Step(Parse<int>(Arg(a, 0))); break;
			case "click": var target = Find(Arg(a, 0)); Act(() => Tapped(target, UICamera.Click(target))); break;
			case "gui": var text = Arg(a, 0); Act(() => Headless.ClickGUIButton(text)); break; // an OnGUI button, by its text
			case "key": var key = Parse<KeyCode>(Arg(a, 0)); Act(() => Headless.SetKeyDown(key)); Headless.Step(); break; // down, then up
			case "tree": Console.Write(Tree(a.Length > 0 ? new[] { Find(a[0]).transform } : Roots(), 0)); break;
			case "net": Headless.InternetReachable = Arg(a, 0) == "on"; break;
			case "push": var data = a.Select(kv => kv.Split('=', 2)).ToDictionary(kv => kv[0], kv => kv.Length > 1 ? kv[1] : "");
				Act(() => Firebase.Messaging.FirebaseMessaging.Deliver(data)); break;
			case "pause": case "resume": Act(() => Headless.SendApplicationPause(command == "pause")); break;
			case "quit": Headless.SendApplicationQuit(); Stopped = true; break;
			default: throw new CommandError($"unknown command '{command}' (wait, frames, click, gui, key, tree, net, push, pause, resume, quit)");
		}
	}

	// Does one input, then lets one frame pass, as a tap or key press takes a frame on the device.
	static void Act(Action input)
	{
		try { input(); }
		catch (Exception e) when (e is not CommandError) { Report(e); }
		Headless.Step();
	}

	// Says where a tap went when it did not take the object named (a finger can't reach it there).
	static void Tapped(GameObject target, GameObject hit)
	{
		if (hit == null)
			Console.WriteLine("tap reached nothing: no active object with an enabled collider is there");
		else if (hit != target)
			Console.WriteLine("tap landed on " + PathOf(hit.transform));
	}

	// The path Find reads back: "name#N" where active siblings share the name.
	public static string PathOf(Transform t)
	{
		var same = (t.parent == null ? Roots() : Children(t.parent)).Where(c => c.name == t.name).ToList();
		string step = same.Count > 1 ? t.name + "#" + (same.IndexOf(t) + 1) : t.name;
		return t.parent == null ? step : PathOf(t.parent) + "/" + step;
	}

	static T Parse<T>(string text) => (T)Parse(text, typeof(T));

	static object Parse(string text, Type type)
	{
		try { return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture); }
		catch (Exception) { throw new CommandError($"'{text}' is not a {type.Name}"); }
	}

	static string Arg(string[] a, int i) => i < a.Length ? a[i] : throw new CommandError("missing argument");

	sealed class CommandError : Exception
	{
		public CommandError(string message) : base(message) { }
	}

	// Finds an active object by its path from the roots (the scene's and DontDestroyOnLoad's);
	// "name#N" is the N-th active child of that name (cards all share one name).
	static GameObject Find(string path)
	{
		var names = path.Trim('/').Split('/');
		var level = Roots();
		Transform found = null;
		foreach (var step in names)
		{
			var name = step.Split('#')[0];
			int nth = step.Contains('#') ? Parse<int>(step.Split('#')[1]) : 1;
			found = level.Where(t => t.name == name).Skip(nth - 1).FirstOrDefault();
			if (found == null)
				throw new CommandError($"no active object '{path}'");
			level = Children(found);
		}
		return found.gameObject;
	}

	static IEnumerable<Transform> Roots() =>
		UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

	static IEnumerable<T> OwnComponents<T>(GameObject go) where T : Component =>
		go.GetComponentsInChildren<T>(true).Where(c => c.gameObject == go);

	static IEnumerable<Transform> Children(Transform t) =>
		Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf);

	// The screen: the active hierarchy, with what each label says, each sprite shows (unless a
	// sprite drawn above it covers it), each widget's colour other than white, and where each
	// camera looks.
	static string Tree(IEnumerable<Transform> level, int depth)
	{
		var sb = new StringBuilder();
		foreach (var t in level)
		{
			sb.Append(' ', depth * 2).Append(t.name);
			foreach (var widget in OwnComponents<UIWidget>(t.gameObject).Where(c => c.enabled && !Covered(c)))
			{
				if (widget is UILabel label && !string.IsNullOrEmpty(label.text))
					sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
				else if (widget is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName))
					sb.Append(" [").Append(sprite.spriteName).Append(']');
				Color c = widget.color;
				if (c.r < 1f || c.g < 1f || c.b < 1f)
					sb.Append(" #").Append(string.Concat(new[] { c.r, c.g, c.b }.Select(v => Mathf.RoundToInt(v * 255f).ToString("X2"))));
			}
			foreach (var camera in OwnComponents<Camera>(t.gameObject).Where(c => c.enabled))
				sb.Append(FormattableString.Invariant($" camera at ({camera.transform.position.x:0.###}, {camera.transform.position.y:0.###}) size {camera.orthographicSize:0.###}"));
			sb.AppendLine().Append(Tree(Children(t), depth + 1));
		}
		return sb.ToString();
	}

	// A sprite is hidden where a sibling sprite drawn above it (by depth) covers its whole rect, as
	// a card's Back covers its face.
	static bool Covered(UIWidget widget)
	{
		if (!(widget is UISprite) || widget.transform.parent == null)
			return false;
		Vector3[] inner = widget.worldCorners;
		return Children(widget.transform.parent).SelectMany(s => OwnComponents<UISprite>(s.gameObject))
			.Any(o => o != widget && o.enabled && !string.IsNullOrEmpty(o.spriteName) && o.depth > widget.depth && Contains(o.worldCorners, inner));
	}

	static bool Contains(Vector3[] outer, Vector3[] inner) =>
		outer.Min(p => p.x) <= inner.Min(p => p.x) + 1e-4f && outer.Max(p => p.x) >= inner.Max(p => p.x) - 1e-4f
		&& outer.Min(p => p.y) <= inner.Min(p => p.y) + 1e-4f && outer.Max(p => p.y) >= inner.Max(p => p.y) - 1e-4f;

	// Runs an action with the console captured; an exception is printed, not thrown.
	static string Capture(Action action)
	{
		var output = new StringWriter();
		TextWriter stdout = Console.Out, stderr = Console.Error;
		Console.SetOut(output);
		Console.SetError(output);
		try { action(); }
		catch (CommandError e) { Console.WriteLine("error: " + e.Message); }
		catch (Exception e) { Report(e); }
		finally
		{
			Console.SetOut(stdout);
			Console.SetError(stderr);
		}
		return output.ToString();
	}

	// An exception from game code: its type, message and the top of its stack.
	static void Report(Exception e)
	{
		if (e is TargetInvocationException && e.InnerException != null)
			e = e.InnerException;
		Console.WriteLine("exception: " + string.Join("\n", e.ToString().Split('\n').Take(6)));
	}

	// Splits a command line into words; double quotes keep spaces ("UI Root").
	static List<string> Split(string line)
	{
		var words = new List<string>();
		var word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (any) words.Add(word.ToString());
				word.Clear();
				any = false;
			}
			else { word.Append(c); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words;
	}
}
