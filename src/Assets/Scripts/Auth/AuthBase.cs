/*
 * Base component for login backends. Subclasses create the auth and Facebook services in Init; the
 * base forwards login and logout callbacks to those services and tracks login state.
 */
using UnityEngine;
using System;

namespace Fentaza.Auth
{
    public abstract class AuthBase : MonoBehaviour
    {
        protected IAuthService _authService;
        protected IFacebookAuthService _facebookService;

        public virtual bool IsInitialized { get; protected set; }
        public virtual bool IsLoggedIn { get; protected set; }
        public virtual bool IsFacebookLoggedIn { get; protected set; }

        public virtual string UserId { get; protected set; }
        public virtual string FacebookId { get; protected set; }

        public virtual AppENV Env { get; set; }

        public abstract void Init();
        public abstract void LoginWithFacebook();
        public abstract void LogoutFromFacebook();

        /// <summary>
        /// These four properties read and write the callbacks on the services directly, so using
        /// them before Init assigns the services throws NullReferenceException.
        /// </summary>
        public Action<IAuthResult> OnLogin
        {
            get { return _authService.OnLogin; }
            set { _authService.OnLogin = value; }
        }
        public Action<bool> OnLogout
        {
            get { return _authService.OnLogout; }
            set { _authService.OnLogout = value; }
        }

        public Action<IFacebookAuthResult> OnFacebookLogin
        {
            get { return _facebookService.OnFacebookLogin; }
            set { _facebookService.OnFacebookLogin = value; }
        }

        public Action<IFacebookLogoutResult> OnFacebookLogout
        {
            get { return _facebookService.OnFacebookLogout; }
            set { _facebookService.OnFacebookLogout = value; }
        }

        public virtual void Login()
        {
            if (IsInitialized)
                _authService.Login();
        }

        /// <summary>
        /// The base version never calls onGetTime; only overrides answer it.
        /// </summary>
        public virtual void GetServerTime(Action<IGetTimeResult> onGetTime)
        {
        }

        /// <summary>
        /// Clears the local state only when initialized, and does so without waiting for the
        /// service to confirm the logout.
        /// </summary>
        public virtual void Logout()
        {
            if (IsInitialized)
            {
                _authService.Logout();
                IsLoggedIn = false;
                UserId = null;
            }
        }
    }
}
