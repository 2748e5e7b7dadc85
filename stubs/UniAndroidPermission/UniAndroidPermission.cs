// Stand-in for the UniAndroidPermission plugin and its permission checker: a local permission state and the system's permission dialog.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum AndroidPermission
{
    ACCESS_COARSE_LOCATION, ACCESS_FINE_LOCATION, CAMERA, READ_CONTACTS, RECORD_AUDIO,
    READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE
}

/// <summary>
/// Runtime permissions of this device, kept in PlayerPrefs ("UniAndroidPermission.&lt;NAME&gt;": absent = never asked (not granted,
/// as on a fresh install), 1 granted, 0 denied, 2 denied with "don't ask again"); a test may set one with <see cref="SetPermitted"/>.
/// </summary>
public class UniAndroidPermission : MonoBehaviour
{
    internal const int Granted = 1, Denied = 0, DeniedForever = 2, NeverAsked = -1;
    internal static string Key(string permission) => "UniAndroidPermission." + permission.Replace("android.permission.", "");
    internal static int State(string permission) => PlayerPrefs.GetInt(Key(permission), NeverAsked);

    public static bool IsPermitted(AndroidPermission permission) => State(permission.ToString()) == Granted;

    /// <summary>
    /// Asks for the permission as the system does: granted already, or denied with "don't ask again", answers at once; otherwise the
    /// system dialog "AndroidPermissionDialog" (Allow / Deny / DontAskAgain) shows and the app pauses until the person answers.
    /// </summary>
    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        var state = State(permission.ToString());
        if (state == Granted) { onAllow?.Invoke(); return; }
        if (state == DeniedForever) { onDenyAndNeverAskAgain?.Invoke(); return; }

        var dialog = new GameObject("AndroidPermissionDialog", typeof(RectTransform));
        DontDestroyOnLoad(dialog);
        dialog.AddComponent<Canvas>().sortingOrder = short.MaxValue;
        new GameObject("Message", typeof(RectTransform)).transform.SetParent(dialog.transform, false);
        var message = dialog.transform.Find("Message").gameObject.AddComponent<Text>();
        // The same storage text shows for every permission, whereas Android's dialog names the
        // permission being asked for.
        message.text = "Allow the game to access photos, media and files on your device?";
        Action<int, Action> answer = (value, callback) =>
        {
            PlayerPrefs.SetInt(Key(permission.ToString()), value);
            Destroy(dialog);
            callback?.Invoke();
            SendToApp("OnApplicationFocus", true);
            SendToApp("OnApplicationPause", false);
        };
        AddButton(dialog, "Allow", "Allow", () => answer(Granted, onAllow));
        AddButton(dialog, "Deny", "Deny", () => answer(Denied, onDeny));
        AddButton(dialog, "DontAskAgain", "Deny & don't ask again", () => answer(DeniedForever, onDenyAndNeverAskAgain));
        SendToApp("OnApplicationPause", true);
        SendToApp("OnApplicationFocus", false);
    }

    static void AddButton(GameObject dialog, string name, string label, Action onClick)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(dialog.transform, false);
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(() => onClick());
        var text = new GameObject("Text", typeof(RectTransform));
        text.transform.SetParent(go.transform, false);
        text.AddComponent<Text>().text = label;
    }

    // The app goes to the background behind the system dialog and comes back: every active behaviour of the loaded scenes hears it.
    internal static void SendToApp(string message, bool value)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
            foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                if (root != null && root.activeInHierarchy) root.BroadcastMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>The device side of the permission plugin: API level, rationale and the settings screen.</summary>
public static class AndroidPermissionChecker
{
    /// <summary>The Android API level of the device (PlayerPrefs "AndroidPermissionChecker.APILevel", 28 by default).</summary>
    public static int GetAPILevel() => PlayerPrefs.GetInt("AndroidPermissionChecker.APILevel", 28);

    /// <summary>True when the permission was denied once without "don't ask again" (the system would show a rationale).</summary>
    public static bool ShouldShowPermissionRationale(string permission) =>
        UniAndroidPermission.State(permission) == UniAndroidPermission.Denied;

    /// <summary>The app's settings screen opens (the app pauses) and the person comes back to the app (it resumes).</summary>
    public static void GoToSettings(string packageName)
    {
        Debug.Log("Open the app settings of " + packageName);
        // The pause and resume are sent back to back; on a device the resume waits until the
        // person leaves the settings screen.
        UniAndroidPermission.SendToApp("OnApplicationPause", true);
        UniAndroidPermission.SendToApp("OnApplicationPause", false);
    }
}
