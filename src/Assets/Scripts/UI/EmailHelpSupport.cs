// Opens the mail app with a help-support message that carries the player id, app version and device.
using System;
using Fentaza.Auth;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public static class EmailHelpSupport
    {
        public static void SendSupportEmail()
        {
            var playerId = TTAuth.Instance != null ? TTAuth.Instance.PrimaryUserId : string.Empty;
            var subject = Application.productName + " - Help & Support";
            var body = "\n\n----\nPlayer ID: " + playerId
                + "\nVersion: " + Application.version
                + "\nDevice: " + SystemInfo.deviceModel
                + "\nOS: " + SystemInfo.operatingSystem;
            Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
        }
    }
}
