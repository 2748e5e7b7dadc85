/*
 * Login backend that treats the device itself as the account. Init reads a device ID once from an
 * Android Java helper, caches it, and marks the player logged in with it as UserId, without any
 * server call.
 */
using System;
using UnityEngine;

namespace Fentaza.Auth
{
    public class DeviceAuth : AuthBase
    {
        private string cachedDeviceID = string.Empty;

        public DeviceAuth() : base() { }

        public override void Init()
        {
            // Repeat calls return here, so the ID is read at most once.
            if (IsInitialized)
                return;

            if (string.IsNullOrEmpty(cachedDeviceID))
                cachedDeviceID = GenerateDeviceID();

            IsInitialized = true;
            UserId = cachedDeviceID;
            IsLoggedIn = true;
        }

        /// <summary>
        /// Login performs nothing; it only logs whether Init has already signed the player in.
        /// </summary>
        public override void Login()
        {
            if (IsLoggedIn)
                Debug.LogWarning("DeviceAuth: Player has already logged in with Device ID: " + UserId);
            else
                Debug.LogWarning("DeviceAuth: Please initialize Device Authentication first.");
        }

        public override void LoginWithFacebook()
        {
            throw new NotSupportedException();
        }

        public override void LogoutFromFacebook()
        {
            throw new NotSupportedException();
        }

        string GenerateDeviceID()
        {
            using (AndroidJavaClass deviceInfo = new AndroidJavaClass("com.torrorix.util.DeviceInfo"))
            {
                return deviceInfo.CallStatic<string>("GetDeviceID");
            }
        }
    }
}
