/*
 * Login outcome delivered to IAuthService.OnLogin: user id, success flag and error.
 */
using System;
namespace Fentaza.Auth
{
    public interface IAuthResult
    {
        string UserId { get; }
        bool IsSuccess { get; }
        Exception Error { get; }
    }
}
