/*
 * Login backend built on one CotcService that serves as both the plain and the Facebook auth
 * service. Init wires that service's login and logout callbacks into this component's state.
 */
using UnityEngine;

using CotcSdk;

using Fentaza.Auth.Cotc;

namespace Fentaza.Auth
{
    public class CotcAuth : AuthBase
    {
        private CotcGameObject cotc;
        private AppENV env;

        public CotcAuth() : base() { }

        public override bool IsFacebookLoggedIn => _facebookService.IsFacebookLoggedIn;

        public override void Init()
        {
            cotc = GetComponent<CotcGameObject>();

            CotcService cs = new CotcService();
            _authService = cs;
            _facebookService = cs;

            IsInitialized = true;

            // Expects the service to pass a CotcAuthResult, since any other type leaves cotcRes
            // null and throws. FacebookId is taken from its Email.
            _authService.OnLogin += (res) =>
            {
                var cotcRes = res as CotcAuthResult;
                UserId = cotcRes.UserId;
                IsLoggedIn = cotcRes.IsSuccess;
                FacebookId = cotcRes.Email;
            };

            _authService.OnLogout += (isLogoutSuccessful) =>
            {
                // A successful logout sets IsLoggedIn false; UserId is cleared either way.
                IsLoggedIn = !isLogoutSuccessful;
                UserId = null;
            };
        }

        public override AppENV Env
        {
            get => env;
            set
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("set login env");

                // Any non-default AppENV selects environment index 0; the default value selects 1.
                if (value != default(AppENV))
                    CotcSettings.Instance.SelectedEnvironment = 0;
                else
                    CotcSettings.Instance.SelectedEnvironment = 1;

                env = value;
            }
        }

        public override void LoginWithFacebook()
        {
            _facebookService.Login();
        }

        /// <summary>
        /// Unlike the base, this override skips the IsInitialized check, so it throws if called
        /// before Init.
        /// </summary>
        public override void Login()
        {
            _authService.Login();
        }

        public override void LogoutFromFacebook()
        {
            _facebookService.Logout();
        }

        /// <summary>
        /// Logout goes through the Facebook side of the same CotcService and resets no state here.
        /// </summary>
        public override void Logout()
        {
            _facebookService.Logout();
        }

        public override void GetServerTime(System.Action<IGetTimeResult> onGetTime)
        {
            _authService.GetServerTime(onGetTime);
        }
    }
}
