// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are
// build actions the host registers through Headless.RegisterScene (no scene files). Loading destroys
// the roots not kept by DontDestroyOnLoad, then runs the build; objects made there are blank art.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		internal int _index;

		public int buildIndex { get { return _index; } }
	}

	public static class SceneManager
	{
		sealed class Entry
		{
			public int Index;
			public string Name;
			public Action Build;
		}

		sealed class Load
		{
			public Entry Scene;
			public LoadSceneMode Mode;
			public AsyncOperation Op;
		}

		static readonly Dictionary<int, Entry> _table = new Dictionary<int, Entry>();
		static readonly List<Load> _pending = new List<Load>();

		public static Scene GetActiveScene()
		{
			return new Scene { _index = Engine.ActiveScene };
		}

		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(ByIndex(sceneBuildIndex), mode, true); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(ByName(sceneName), mode, true); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(ByIndex(sceneBuildIndex), mode, false); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(ByName(sceneName), mode, false); }

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			// The roots of that scene are destroyed at once and an operation that is already done
			// is returned, whereas Unity's unload finishes over later frames.
			foreach (GameObject root in Engine.Roots.ToArray())
				if (root._scene == sceneBuildIndex)
					Engine.DestroyNow(root);
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		internal static void Register(int index, string name, Action build)
		{
			_table[index] = new Entry { Index = index, Name = name, Build = build };
		}

		internal static void Reset()
		{
			_table.Clear();
			_pending.Clear();
		}

		static Entry ByIndex(int index)
		{
			Entry e;
			if (!_table.TryGetValue(index, out e))
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
			return e;
		}

		static Entry ByName(string name)
		{
			foreach (Entry e in _table.Values)
				if (e.Name == name)
					return e;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return null;
		}

		// A load happens at the start of the next frame; an async one stops at 0.9 while activation is held.
		static AsyncOperation Queue(Entry scene, LoadSceneMode mode, bool sync)
		{
			if (scene == null)
				return null;
			Load load = new Load { Scene = scene, Mode = mode, Op = new AsyncOperation() };
			_pending.Add(load);
			return sync ? null : load.Op;
		}

		internal static void Tick()
		{
			foreach (Load load in _pending.ToArray())
			{
				load.Op.progress = 0.9f;
				// A held load is skipped while later loads in the list still activate this frame,
				// whereas in Unity a held activation also holds back the operations queued after
				// it.
				if (!load.Op.allowSceneActivation)
					continue;
				_pending.Remove(load);
				Activate(load.Scene, load.Mode);
				load.Op.progress = 1f;
				load.Op.isDone = true;
			}
		}

		static void Activate(Entry scene, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject root in Engine.Roots.ToArray())
					if (root._scene != GameObject.DontDestroyScene)
						Engine.DestroyNow(root);
				Engine.ActiveScene = scene.Index;
			}
			List<GameObject> before = new List<GameObject>(Engine.Roots);
			Engine.Building = true;
			Engine.BuildingScene = scene.Index;
			try
			{
				scene.Build();
			}
			finally
			{
				Engine.Building = false;
			}
			foreach (GameObject root in Engine.Roots.ToArray())
				if (!before.Contains(root))
					Engine.Activate(root);
		}
	}
}
