// Stand-in only, not Unity API: the driver of the headless engine (what the Unity player loop does),
// plus the engine's internal object registry and message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// Stand-in only, not Unity API: drives the headless engine (host and tests use it).
	public static class Headless
	{
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool InternetReachable = true;
		public static bool QuitRequested;
		// The last url given to Application.OpenURL (nothing is opened).
		public static string LastOpenedURL;

		public static event Action OnFrame;
		public static event Action OnReset;

		static readonly object _postLock = new object();
		static List<Action> _posted = new List<Action>();

		// One frame = 1/60 s * Time.timeScale.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
				StepOne();
		}

		// Steps until that much unscaled time passed.
		public static void StepSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.FrameTime - 1e-3);
			Step(frames);
		}

		public static void Post(Action a)
		{
			lock (_postLock)
				_posted.Add(a);
		}

		public static void Reset(string dataPath)
		{
			Engine.Clear();
			lock (_postLock)
				_posted.Clear();
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			QuitRequested = false;
			InternetReachable = true;
			LastOpenedURL = null;
			Application.SetPersistentDataPath(dataPath);
			SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
			if (OnReset != null)
				OnReset();
		}

		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			SceneManager.Register(buildIndex, name, build);
		}

		public static void SetKeyDown(KeyCode key) { Input.Press(key); }

		public static void SetMouseButtonDown(int button) { Input.PressMouse(button); }

		// GUI.Button with this text answers true in the next frame's OnGUI pass.
		public static void ClickGUIButton(string text) { GUI.Clicked = text; }

		public static void SendApplicationPause(bool paused)
		{
			object[] pauseArg = { paused };
			object[] focusArg = { !paused };
			foreach (MonoBehaviour mb in Engine.LiveBehaviours())
				Engine.Call(mb, mb.Msgs.OnApplicationPause, pauseArg);
			foreach (MonoBehaviour mb in Engine.LiveBehaviours())
				Engine.Call(mb, mb.Msgs.OnApplicationFocus, focusArg);
		}

		public static void SendApplicationQuit()
		{
			foreach (MonoBehaviour mb in Engine.LiveBehaviours())
				Engine.Call(mb, mb.Msgs.OnApplicationQuit, null);
		}

		// As in Unity, the main thread's SynchronizationContext: what is posted to it runs on the
		// main loop at the start of the next frame.
		sealed class MainLoopContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state)
			{
				Headless.Post(() => d(state));
			}
		}

		static void StepOne()
		{
			Time.Advance();
			Input.BeginFrame();
			List<Action> posted;
			lock (_postLock)
			{
				posted = _posted;
				_posted = new List<Action>();
			}
			foreach (Action a in posted)
				Engine.Guard(a);
			SceneManager.Tick();
			Engine.Stepping = true;
			Engine.RunStarts();
			Engine.RunUpdates(false);
			Coroutines.RunFrame();
			if (OnFrame != null)
				foreach (Action a in OnFrame.GetInvocationList())
					Engine.Guard(a);
			Engine.RunUpdates(true);
			Engine.Render();
			Engine.InEndOfFrame = true;
			Coroutines.RunEndOfFrame();
			Engine.InEndOfFrame = false;
			Engine.Stepping = false;
			// Queued destroys are carried out here, after OnGUI and the end-of-frame coroutines;
			// Unity carries them out after the Update loop and before rendering.
			Engine.ProcessDestroyQueue();
			Input.EndFrame();
		}
	}

	// The message methods Unity finds on a MonoBehaviour type (private and inherited ones too).
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> _cache = new Dictionary<Type, Messages>();
		static readonly Type[] None = Type.EmptyTypes;
		static readonly Type[] Bool = { typeof(bool) };

		/// <summary>
		/// FixedUpdate and the physics or collision messages are not looked up, so unlike in Unity
		/// they are never called.
		/// </summary>
		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
		public MethodInfo OnApplicationPause, OnApplicationFocus, OnApplicationQuit;
		public MethodInfo OnRenderImage, OnGUI;

		public static Messages For(Type t)
		{
			Messages m;
			if (!_cache.TryGetValue(t, out m))
			{
				m = new Messages
				{
					Awake = Find(t, "Awake", None),
					OnEnable = Find(t, "OnEnable", None),
					Start = Find(t, "Start", None),
					Update = Find(t, "Update", None),
					LateUpdate = Find(t, "LateUpdate", None),
					OnDisable = Find(t, "OnDisable", None),
					OnDestroy = Find(t, "OnDestroy", None),
					OnApplicationPause = Find(t, "OnApplicationPause", Bool),
					OnApplicationFocus = Find(t, "OnApplicationFocus", Bool),
					OnApplicationQuit = Find(t, "OnApplicationQuit", None),
					OnRenderImage = Find(t, "OnRenderImage", new[] { typeof(RenderTexture), typeof(RenderTexture) }),
					OnGUI = Find(t, "OnGUI", None),
				};
				_cache[t] = m;
			}
			return m;
		}

		internal static MethodInfo Find(Type t, string name, Type[] args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, flags, null, args, null);
				if (m != null)
					return m;
			}
			return null;
		}
	}

	// The engine's object registry, lifecycle and destruction (internal to the stand-in).
	internal static class Engine
	{
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> _destroyQueue = new List<Object>();

		// While a scene build action runs, objects are blank art and messages wait until it ends.
		internal static bool Building;
		internal static int BuildingScene;
		internal static int ActiveScene = -1;
		internal static bool Stepping;
		internal static bool InEndOfFrame;

		internal static void Clear()
		{
			foreach (GameObject go in Roots)
				MarkDestroyed(go);
			foreach (MonoBehaviour mb in Behaviours)
				mb._destroyed = true;
			foreach (Object o in _destroyQueue)
				o._destroyed = true;
			Roots.Clear();
			Behaviours.Clear();
			_destroyQueue.Clear();
			Coroutines.Clear();
			Building = false;
			ActiveScene = -1;
			Stepping = false;
			InEndOfFrame = false;
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null || mb._destroyed)
				return;
			try
			{
				object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				IEnumerator routine = r as IEnumerator;
				if (routine != null)
					mb.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e, mb);
			}
		}

		// The scene a new root object belongs to.
		internal static int SceneForNewRoot { get { return Building ? BuildingScene : ActiveScene; } }

		internal static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in Behaviours)
				if (!mb._destroyed && mb._awoken && mb._go.activeInHierarchy)
					list.Add(mb);
			return list;
		}

		// Awake (once) and OnEnable for a behaviour of an active object.
		internal static void ActivateComponent(MonoBehaviour mb)
		{
			GameObject go = mb._go;
			if (Building || mb._destroyed || !go.activeInHierarchy)
				return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				Call(mb, mb.Msgs.Awake, null);
			}
			if (mb._enabled && !mb._enabledCalled && !mb._destroyed && go.activeInHierarchy)
			{
				mb._enabledCalled = true;
				Call(mb, mb.Msgs.OnEnable, null);
			}
		}

		internal static void DisableComponent(MonoBehaviour mb)
		{
			if (!mb._enabledCalled)
				return;
			mb._enabledCalled = false;
			Call(mb, mb.Msgs.OnDisable, null);
		}

		// The object became active in the hierarchy: Awake/OnEnable down the tree.
		internal static void Activate(GameObject go)
		{
			if (Building || !go.activeInHierarchy)
				return;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					ActivateComponent(mb);
				if (!go.activeInHierarchy)
					return;
			}
			foreach (Transform child in go._transform._children.ToArray())
				Activate(child._go);
		}

		// The object became inactive in the hierarchy: OnDisable down the tree; its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				DisableComponent(mb);
				mb.StopAllCoroutines();
			}
			foreach (Transform child in go._transform._children.ToArray())
				Deactivate(child._go);
		}

		// Runs Start for behaviours enabled since the last frame (also those that appear meanwhile).
		internal static void RunStarts()
		{
			for (int i = 0; i < Behaviours.Count; i++)
			{
				MonoBehaviour mb = Behaviours[i];
				if (!mb._started && mb._enabledCalled && !mb._destroyed)
				{
					mb._started = true;
					Call(mb, mb.Msgs.Start, null);
				}
			}
		}

		/// <summary>
		/// Behaviours run in the order they were added to Behaviours; DefaultExecutionOrder and
		/// Unity's script execution order settings are not applied.
		/// </summary>
		internal static void RunUpdates(bool late)
		{
			int n = Behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = Behaviours[i];
				if (mb._started && mb._enabledCalled && !mb._destroyed)
					Call(mb, late ? mb.Msgs.LateUpdate : mb.Msgs.Update, null);
			}
		}

		// After LateUpdate: a camera's image effects get its (blank) frame, then the GUI pass runs.
		internal static void Render()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb._enabled && mb.Msgs.OnRenderImage != null && mb._go._components.Exists(c => c is Camera))
					Call(mb, mb.Msgs.OnRenderImage, new object[] { new RenderTexture(Screen.width, Screen.height, 24), null });
			// OnGUI runs once per frame here; Unity calls it at least twice a frame, for layout
			// and repaint, and again for each input event.
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb._enabled)
					Call(mb, mb.Msgs.OnGUI, null);
			GUI.Clicked = null;
		}

		internal static void QueueDestroy(Object o)
		{
			if (o is null || o._destroyed || o._destroyQueued)
				return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			o._destroyQueued = true;
			_destroyQueue.Add(o);
		}

		internal static void ProcessDestroyQueue()
		{
			while (_destroyQueue.Count > 0)
			{
				Object[] list = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			Behaviours.RemoveAll(b => b._destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (o._destroyed)
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (!(go is null))
			{
				Deactivate(go);
				SendDestroy(go);
				Transform t = go._transform;
				if (t._parent is null)
					Roots.Remove(go);
				else
					t._parent._children.Remove(t);
				MarkDestroyed(go);
			}
			else if (!(c is null))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					DisableComponent(mb);
					mb.StopAllCoroutines();
					if (mb._awoken)
						Call(mb, mb.Msgs.OnDestroy, null);
				}
				c._go._components.Remove(c);
				c._destroyed = true;
			}
			else
			{
				o._destroyed = true;
			}
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb._awoken && !mb._destroyed)
				{
					mb.StopAllCoroutines();
					Call(mb, mb.Msgs.OnDestroy, null);
				}
			}
			foreach (Transform child in go._transform._children.ToArray())
				SendDestroy(child._go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go._destroyed = true;
			foreach (Component c in go._components)
			{
				c._destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					mb._enabledCalled = false;
			}
			foreach (Transform child in go._transform._children)
				MarkDestroyed(child._go);
		}

		// Every live scene object, depth first from the roots (active only unless asked).
		internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
		{
			foreach (GameObject root in Roots.ToArray())
				foreach (GameObject go in Walk(root, includeInactive))
					yield return go;
		}

		internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
		{
			if (go._destroyed || (!includeInactive && !go._activeSelf))
				yield break;
			yield return go;
			foreach (Transform child in go._transform._children.ToArray())
				foreach (GameObject g in Walk(child._go, includeInactive))
					yield return g;
		}
	}
}
