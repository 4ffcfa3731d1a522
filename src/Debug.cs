/*
 * Mirrors Unity's logging and drawing calls under the same class name, but every Log, LogWarning,
 * LogError, LogException, Break and DrawLine body here is empty, so calls routed to this class
 * produce nothing. Each of those methods is also marked Conditional on _GHOST_DEBUG, so builds
 * without that symbol drop the call sites, including evaluating their arguments.
 */
using System;
using System.Diagnostics;

public static class Debug
{
    public static bool isDebugBuild
    {
        get
        {
            // Not conditional, so this reads Unity's real flag in every build.
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    #region GhostDebug.Break

    [Conditional("_GHOST_DEBUG")]
    public static void Break() 
    {
    }

    #endregion

    #region GhostDebug.LogError

    [Conditional("_GHOST_DEBUG")]
    public static void LogError(object message)
    {
    }

    [Conditional("_GHOST_DEBUG")]
    public static void LogError(object message, UnityEngine.Object context)
    {
    }

    #endregion

    #region GhostDebug.LogWarning

    [Conditional("_GHOST_DEBUG")]
    public static void LogWarning(object message)
    {
    }

    [Conditional("_GHOST_DEBUG")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
    }

    #endregion

    #region GhostDebug.Log

    [Conditional("_GHOST_DEBUG")]
    public static void Log(object message)
    {
    }

    [Conditional("_GHOST_DEBUG")]
    public static void Log(object message, UnityEngine.Object context)
    {
    }

    #endregion

    #region GhostDebug.LogException

    [Conditional("_GHOST_DEBUG")]
    public static void LogException(Exception e)
    {
    }

    #endregion

    #region GhostDebug.DrawLine
    [Conditional("_GHOST_DEBUG")]
    public static void DrawLine(UnityEngine.Vector3 v0, UnityEngine.Vector3 v1, UnityEngine.Color col = default(UnityEngine.Color))
    {
    }
    #endregion
}
