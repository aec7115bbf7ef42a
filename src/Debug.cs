/*
 * Stands in for UnityEngine.Debug: every logging, drawing and assert method forwards to Unity but
 * is marked [Conditional("DESABLE_LOG")], so each call and the evaluation of its arguments are
 * compiled out unless that symbol is defined. Only isDebugBuild always works.
 */
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// As a global-namespace type it takes precedence over the imported UnityEngine.Debug, so
/// unqualified Debug calls in global-namespace files bind here.
/// </summary>
public sealed class Debug
{
    public static bool isDebugBuild
    {
        get { return UnityEngine.Debug.isDebugBuild; }
    }

    [Conditional("DESABLE_LOG")]
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("DESABLE_LOG")]
    public static void Log(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    [Conditional("DESABLE_LOG")]
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    [Conditional("DESABLE_LOG")]
    public static void LogError(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }

    /// <summary>
    /// ToString makes a null message throw NullReferenceException, while Log and LogError pass the
    /// object through unchanged.
    /// </summary>
    [Conditional("DESABLE_LOG")]
    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(message.ToString());
    }

    [Conditional("DESABLE_LOG")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogWarning(message.ToString(), context);
    }

    [Conditional("DESABLE_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("DESABLE_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    /// <summary>
    /// Throws a plain System.Exception with no message rather than logging anything.
    /// </summary>
    [Conditional("DESABLE_LOG")]
    public static void Assert(bool condition)
    {
        if (!condition)
            throw new System.Exception();
    }

    [Conditional("DESABLE_LOG")]
    public static void LogException(System.Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    [Conditional("DESABLE_LOG")]
    public static void LogException(System.Exception exception, Object context)
    {
        UnityEngine.Debug.LogException(exception, context);
    }
}
