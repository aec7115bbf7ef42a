using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// State machine over an enum of states. Setting CurrentState runs the old state's
/// "&lt;Name&gt;Exit" and then the new state's "&lt;Name&gt;Enter", and Update calls
/// "&lt;Name&gt;Update" every frame. The handlers are members of the subclass found by name; each
/// is a coroutine (IEnumerator, started with StartCoroutine) or a plain method, and any of them may
/// be missing. A running Enter coroutine is not stopped by a later state change: StageManager's
/// PREPLAYEnter sets LOBBY and then keeps waiting for the remote config.
/// </summary>
public class StateMachineBase : MonoBehaviour
{
    private const BindingFlags HandlerFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private Enum _currentState;
    private Action _stateUpdate;

    /// <summary>
    /// Holds values of any state enum (IntroScene.State, GAME_STATUS). Callers cast it back, switch
    /// on it and compare it with ==, which EnumValueEquality below makes a value comparison.
    /// </summary>
    public Enum CurrentState
    {
        get { return _currentState; }
        set
        {
            if (_currentState != null)
            {
                RunHandler(_currentState + "Exit");
            }

            _currentState = value;
            MethodInfo update = FindHandler(value + "Update");
            _stateUpdate = update != null ? (Action)update.CreateDelegate(typeof(Action), this) : null;
            RunHandler(value + "Enter");
        }
    }

    protected void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected void Update()
    {
        if (_stateUpdate != null)
        {
            _stateUpdate();
        }
    }

    private MethodInfo FindHandler(string name)
    {
        return GetType().GetMethod(name, HandlerFlags, null, Type.EmptyTypes, null);
    }

    private void RunHandler(string name)
    {
        MethodInfo handler = FindHandler(name);
        if (handler == null)
        {
            return;
        }

        if (handler.ReturnType == typeof(IEnumerator))
        {
            StartCoroutine(((Func<IEnumerator>)handler.CreateDelegate(typeof(Func<IEnumerator>), this))());
        }
        else
        {
            ((Action)handler.CreateDelegate(typeof(Action), this))();
        }
    }
}

/// <summary>
/// `Enum == Enum` would otherwise compare references, and two boxes of the same value are
/// different objects. With this, `_stageManager.CurrentState == GAME_STATUS.LOBBY` compares the
/// values (same enum type and same value), as its callers mean.
/// </summary>
public static class EnumValueEquality
{
    extension(Enum)
    {
        public static bool operator ==(Enum left, Enum right) => Equals(left, right);
        public static bool operator !=(Enum left, Enum right) => !Equals(left, right);
    }
}
