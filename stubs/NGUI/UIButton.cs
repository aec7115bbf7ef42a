// Stand-in for NGUI's UIButton: a button the editor bound to a method of a script (its On Click
// entry). On a tap it calls that method, with the argument the editor gave, while its collider is
// enabled. The binding is kept as the target, the method's name and the argument, so a copy of a
// prefab calls its own copy of the script.
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	private MonoBehaviour _target;
	private string _method;
	private string _argument;

	// Whether the button takes taps: its collider is enabled.
	public bool isEnabled
	{
		get
		{
			Collider2D col = GetComponent<Collider2D>();
			return col != null && col.enabled;
		}
	}

	// Stand-in only (not NGUI API): the editor's binding. go gets a collider and a button that calls
	// method (taking no parameter, or one that argument is parsed to) on target.
	public static UIButton Bind(GameObject go, MonoBehaviour target, string method, string argument = null)
	{
		if (go.GetComponent<Collider2D>() == null)
		{
			go.AddComponent<BoxCollider2D>();
		}
		UIButton button = go.GetComponent<UIButton>();
		if (button == null)
		{
			button = go.AddComponent<UIButton>();
		}
		button._target = target;
		button._method = method;
		button._argument = argument;
		if (Find(target, method, argument) == null)
		{
			throw new ArgumentException(target.GetType().Name + " has no method " + method + " taking " + (argument == null ? "no" : "one") + " argument");
		}
		return button;
	}

	// The method of target's type (or a base type) with that name, taking the argument if one is given.
	internal static MethodInfo Find(MonoBehaviour target, string method, string argument)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (MethodInfo m in target.GetType().GetMethods(flags))
		{
			if (m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1))
			{
				return m;
			}
		}
		return null;
	}

	private void OnClick()
	{
		if (!isEnabled || _target == null)
		{
			return;
		}
		MethodInfo m = Find(_target, _method, _argument);
		object[] args = null;
		if (_argument != null)
		{
			args = new object[] { Convert.ChangeType(_argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
		}
		try
		{
			m.Invoke(_target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
