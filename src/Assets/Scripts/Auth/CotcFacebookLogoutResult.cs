/*
 * Read-only result of a Facebook logout: whether it succeeded and, if not, the exception. Both are
 * set once in the constructor.
 */
using System;

namespace Fentaza.Auth
{
    public class CotcFacebookLogoutResult : IFacebookLogoutResult
    {
        public CotcFacebookLogoutResult(bool isSuccess, Exception error = null)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public bool IsSuccess
        {
            get;
            private set;
        }

        public Exception Error
        {
            get;
            private set;
        }
    }
}
