// Stand-in for the Firebase Unity SDK core (namespace Firebase, plus Firebase.Unity.Editor): no
// Google services here, the dependencies are always Available. Also holds MainLoopTask, the task type
// the stand-in Firebase calls return so that their continuations run on the main loop.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableOther }

	public sealed class FirebaseApp
	{
		static readonly FirebaseApp _default = new FirebaseApp();

		public static FirebaseApp DefaultInstance
		{
			get { return _default; }
		}

		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		public static MainLoopTask<DependencyStatus> FixDependenciesAsync()
		{
			return MainLoopTask<DependencyStatus>.Run(() => DependencyStatus.Available);
		}
	}

	// Stand-in only: a Task that completes at the start of the next frame on the main loop, and whose
	// ContinueWith runs the continuation there too (the SDK answers on other threads; here runs stay
	// deterministic). The stand-in calls declare this type as their result, so the callers' plain
	// ContinueWith binds to this one, which hides Task's own.
	public sealed class MainLoopTask<T> : Task<T>
	{
		List<Action<Task<T>>> _continuations = new List<Action<Task<T>>>();

		MainLoopTask(Func<T> work) : base(work) { }

		internal static MainLoopTask<T> Run(Func<T> work)
		{
			MainLoopTask<T> task = new MainLoopTask<T>(work);
			Headless.Post(() =>
			{
				task.RunSynchronously(TaskScheduler.Default);
				List<Action<Task<T>>> continuations = task._continuations;
				task._continuations = null;
				foreach (Action<Task<T>> continuation in continuations)
				{
					continuation(task);
				}
			});
			return task;
		}

		public new Task ContinueWith(Action<Task<T>> continuation)
		{
			if (_continuations != null)
			{
				_continuations.Add(continuation);
			}
			else
			{
				Headless.Post(() => continuation(this));
			}
			return this;
		}
	}
}

namespace Firebase.Unity.Editor
{
	public static class FirebaseEditorExtensions
	{
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
		{
		}
	}
}
