/*
 * PlayFab login backend keyed by the Unity device identifier. Init builds the PFAuthService once
 * with the ID, device model and OS. Login sends a request only when none is running and the player
 * is not logged in.
 */
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

namespace Fentaza.Auth
{
    public class PFAuth : AuthBase
    {
        private bool _isLoggingIn = false;
        private string cachedDeviceID = string.Empty;

        public PFAuth() : base() { }

        public override void Init()
        {
            if(!IsInitialized)
            {
                if (string.IsNullOrEmpty(cachedDeviceID))
                    cachedDeviceID = GenerateDeviceID();

                _authService = new PFAuthService(cachedDeviceID, SystemInfo.deviceModel, SystemInfo.operatingSystem);

                IsInitialized = true;

                // Runs on every login result, success or failure, because res is not checked. It
                // ends the in-flight flag and sets UserId to the cached device ID.
                _authService.OnLogin += (res) =>
                {
                    _isLoggingIn = false;
                    UserId = cachedDeviceID;
                };
            }
        }

        public override void Login()
        {
            // _isLoggingIn blocks a second request while one is pending; the else branches only
            // log which guard failed.
            if(IsInitialized && !IsLoggedIn && !_isLoggingIn)
            {
                _isLoggingIn = true;

                _authService.Login();
            }
            else if (IsLoggedIn)
                Debug.LogWarning("PFAuth: Player has already logged in with PlayFab ID: " + UserId);
            else if (_isLoggingIn)
                Debug.LogWarning("PFAuth: Another PlayFab login process is already performed.");
            else
                Debug.LogWarning("PFAuth: Please initialize PlayFab authentication service first.");
        }

        public override void LoginWithFacebook()
        {
            throw new System.NotSupportedException();
        }

        public override void LogoutFromFacebook()
        {
            throw new System.NotSupportedException();
        }

        string GenerateDeviceID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
