/*
 * Logout outcome given as a success flag plus an error object.
 */
using System;
namespace Fentaza.Auth
{
    public interface IAuthLogoutResult
    {
        bool IsSuccess { get; }
        Exception Error { get; }
    }
}
