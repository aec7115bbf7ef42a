// Stand-in for Unity's UnityEngine.MonoBehaviour: a script component; messages (Awake, Start, Update ...)
// are found by reflection and sent by the headless frame loop; coroutines run on it.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _enabledCalled;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
		Messages _msgs;

		internal Messages Msgs { get { return _msgs ?? (_msgs = Messages.For(GetType())); } }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, System.Type.EmptyTypes);
			IEnumerator routine = m == null ? null : m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines.ToArray())
				if (ReferenceEquals(co._routine, routine))
					Coroutines.Stop(co);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (!(routine is null) && ReferenceEquals(routine._owner, this))
				Coroutines.Stop(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
				Coroutines.Stop(co);
		}
	}
}
