/*
 * Login and Logout return nothing, and their outcomes arrive later through the two settable
 * callback properties.
 */
using System;

namespace Fentaza.Auth
{
    public interface IFacebookAuthService
    {
        /// <summary>
        /// A settable delegate rather than an event, so assigning it replaces any handler set
        /// before.
        /// </summary>
        Action<IFacebookAuthResult> OnFacebookLogin { get; set; }
        Action<IFacebookLogoutResult> OnFacebookLogout { get; set; }
        bool IsFacebookLoggedIn { get; }
        void Login();
        void Logout();
    }
}
