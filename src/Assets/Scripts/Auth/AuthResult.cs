/*
 * Immutable success flag with an optional exception, describing an authentication outcome.
 */
using System;

namespace Fentaza.Auth
{
    public class AuthResult
    {
        public AuthResult(bool isSuccess, Exception error = null)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public bool IsSuccess { get; }
        public Exception Error { get; }
    }

}
