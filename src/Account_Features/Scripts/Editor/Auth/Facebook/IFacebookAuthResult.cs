/*
 * Result shape passed to OnFacebookLogin: access token, user id, first-login flag, success flag
 * and error.
 */
using System;

namespace Fentaza.Auth
{
    public interface IFacebookAuthResult
    {
        string AccessToken { get; }
        string UserId { get; }
        bool IsFirstLogin { get; }
        bool IsSuccess { get; }
        Exception Error { get; }
    }
}
