/*
 * PlayFab login outcome with user ID, success flag and optional error. The exception-only
 * constructor builds a failure with an empty user ID.
 */
using System;

namespace Fentaza.Auth
{
    public class PFAuthResult : IAuthResult
    {
        public string UserId { get; private set; }
        public bool IsSuccess { get; private set; }
        public Exception Error { get; private set; }

        /// <summary>
        /// isSuccess defaults to true, so a user ID alone means a successful login.
        /// </summary>
        public PFAuthResult(string userId, bool isSuccess = true, Exception error = null)
        {
            UserId = userId;
            IsSuccess = isSuccess;
            Error = error;
        }

        public PFAuthResult(Exception error)
        {
            UserId = string.Empty;
            IsSuccess = false;
            Error = error;
        }

        public override string ToString()
        {
            return string.Format("[CotcFacebookAuthResult: UserId={0}, IsSuccess={1}, Error={2}]", UserId, IsSuccess, Error);
        }
    }
}
