// Stand-in for the DebugConsole on-screen log console: the log goes to standard output here, so Clear only notes it.
using UnityEngine;

public static class DebugConsole
{
    public static void Clear()
    {
        Debug.Log("[DebugConsole] cleared");
    }
}
