// Stand-in for the UniAndroidPermission plugin and its permission checker: answers from a local permission state, granted by default.
using System;
using UnityEngine;

public enum AndroidPermission
{
    ACCESS_COARSE_LOCATION, ACCESS_FINE_LOCATION, CAMERA, READ_CONTACTS, RECORD_AUDIO,
    READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE
}

/// <summary>
/// Runtime permissions of this device. The state is kept in PlayerPrefs ("UniAndroidPermission.&lt;NAME&gt;": 1 granted, 0 denied,
/// absent = granted); a test may deny one with <see cref="SetPermitted"/>.
/// </summary>
public class UniAndroidPermission : MonoBehaviour
{
    static string Key(string permission) => "UniAndroidPermission." + permission.Replace("android.permission.", "");

    public static bool IsPermitted(AndroidPermission permission) => PlayerPrefs.GetInt(Key(permission.ToString()), 1) == 1;

    public static void SetPermitted(AndroidPermission permission, bool granted) => PlayerPrefs.SetInt(Key(permission.ToString()), granted ? 1 : 0);

    /// <summary>Asks for the permission: the answer is the permission's current state (no system dialog here).</summary>
    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        if (IsPermitted(permission)) onAllow?.Invoke();
        else onDeny?.Invoke();
    }
}

/// <summary>The device side of the permission plugin: API level, rationale and the settings screen.</summary>
public static class AndroidPermissionChecker
{
    /// <summary>The Android API level of the device (PlayerPrefs "AndroidPermissionChecker.APILevel", 28 by default).</summary>
    public static int GetAPILevel() => PlayerPrefs.GetInt("AndroidPermissionChecker.APILevel", 28);

    /// <summary>True when the permission was denied once (the system would show a rationale).</summary>
    public static bool ShouldShowPermissionRationale(string permission) =>
        PlayerPrefs.GetInt("UniAndroidPermission." + permission.Replace("android.permission.", ""), 1) == 0;

    public static void GoToSettings(string packageName) => Debug.Log("Open the app settings of " + packageName);
}
