/*
 * Thin static wrappers over Unity's Debug API for assertions and leveled logging. Most methods
 * carry Conditional attributes, so a call is removed from the caller's compiled code unless the
 * named symbol is defined there. LogError has no such attribute and hands its message to
 * MoonBug.LogError.
 */
using UnityEngine;
using System.Diagnostics;

public static class DebugUtil
{
    /// <summary>
    /// Hard-coded to false, so every reader of this property gets false in every build.
    /// </summary>
    public static bool enabled
    {
        get
        {
			return false;
        }
    }

    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message = "", Object context = null)
    {
        if (!condition)
        {
        }
    }

    /// <summary>
    /// Logs the exception's Message with the context object, then throws that same exception.
    /// failureException must be non-null, or reading Message raises a NullReferenceException first.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition, System.Exception failureException, Object context)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("Assert Failed: " + failureException.Message, context);
            throw failureException;
        }
    }

    [Conditional("DEBUG")]
    public static void AssertLog(bool condition, string message, Object context = null)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("AssertLog Failed: " + message, context);
        }
    }

    [Conditional("DEBUG")]
    public static void AssertLog(bool condition, Object context = null)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("AssertLog Failed", context);
        }
    }

    /// <summary>
    /// Calls survive only where LOGLEVEL_INFO is defined.
    /// </summary>
    [Conditional("LOGLEVEL_INFO")]
    public static void Log(string message, Object context = null)
    {
        UnityEngine.Debug.Log(message, context);
    }

    /// <summary>
    /// Two Conditional attributes combine as "either", so the call is kept when LOGLEVEL_INFO or
    /// LOGLEVEL_WARNING is defined.
    /// </summary>
    [Conditional("LOGLEVEL_INFO"), Conditional("LOGLEVEL_WARNING")]
    public static void LogWarning(string message, Object context = null)
    {
        UnityEngine.Debug.LogWarning(message, context);
    }

    /// <summary>
    /// With no Conditional attribute, this call stays in every build; false is passed as
    /// MoonBug.LogError's second argument.
    /// </summary>
    public static void LogError(string message, Object context = null)
    {
        MoonBug.LogError(message, false);
    }

    [Conditional("DEBUG")]
    public static void Assert(this GameObject go, bool condition, string msg = "", Object context = null)
    {
    }

    [Conditional("DEBUG")]
    public static void Assert(this Component component, bool condition, string msg = "", Object context = null)
    {
    }

    [Conditional("DEBUG")]
    public static void Todo(string message="")
    {
        UnityEngine.Debug.LogError("TODO " + message);
    }

    [Conditional("DEBUG")]
    public static void Todo(bool condition, string message)
    {
        if (condition)
        {
        }
    }
}
