/*
 * Logout outcome handed to OnFacebookLogout: a success flag plus an error.
 */
using System;

namespace Fentaza.Auth
{
    public interface IFacebookLogoutResult
    {
        bool IsSuccess { get; }
        Exception Error { get; }
    }
}
