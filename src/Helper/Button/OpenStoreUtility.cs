// Opens the game's page in the platform's app store (rate us, update required).
using UnityEngine;

public static class OpenStoreUtility
{
    public static void OpenStoreLink()
    {
#if UNITY_IOS
        Application.OpenURL("itms-apps://itunes.apple.com/app/" + Application.identifier);
#else
        Application.OpenURL("market://details?id=" + Application.identifier);
#endif
    }
}
