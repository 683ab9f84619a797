// Stand-in for UniAndroidPermission (Android runtime permissions): nothing is granted at first,
// like a fresh install; a request is granted at once, logged as "[permission] <name> granted",
// and its grant callback is called straight away.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidPermission
{
    READ_EXTERNAL_STORAGE,
    WRITE_EXTERNAL_STORAGE,
}

public static class UniAndroidPermission
{
    static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();

    public static bool IsPermitted(AndroidPermission permission)
    {
        return granted.Contains(permission);
    }

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
    {
        granted.Add(permission);
        Debug.Log("[permission] " + permission + " granted");
        if (onAllow != null) onAllow();
    }

    /// <summary>Forgets every grant (a fresh install, for the host and tests).</summary>
    public static void Reset() { granted.Clear(); }
}
