/*
 * Passes messages straight on to Unity's Debug log and error log.
 */
using UnityEngine;

public static class MyDebug
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
