/*
 * Login and logout report through settable callbacks, a result object for login and a bool for
 * logout, while server time comes through a callback passed per call.
 */
using System;

namespace Fentaza.Auth
{
    public interface IAuthService
    {
        Action<IAuthResult> OnLogin { get; set; }
        Action<bool> OnLogout { get; set; }
        bool IsLoggedIn { get; }
        void Login();
        void Logout();
        void GetServerTime(Action<IGetTimeResult> onGetTime);
    }
}
