/*
 * Forwards an error text and its context object to Debug.LogError.
 */
using UnityEngine;

public static class DebugHelp
{
    public static void DebugLogError(string text, Object context)
    {
        Debug.LogError(text, context);
    }
}
