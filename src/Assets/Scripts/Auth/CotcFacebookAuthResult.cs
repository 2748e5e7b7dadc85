/*
 * Facebook login outcome with access token, user ID and first-login flag. ToString prints every
 * field for logging.
 */
using System;

namespace Fentaza.Auth
{
    public class CotcFacebookAuthResult : IFacebookAuthResult
    {
        public string AccessToken { get; private set; }

        public string UserId { get; private set; }

        public bool IsFirstLogin { get; private set; }

        public bool IsSuccess { get; private set; }

        public Exception Error { get; private set; }

        /// <summary>
        /// With only the three data arguments, the result counts as a success with no error.
        /// </summary>
        public CotcFacebookAuthResult(string accessToken, string userId, bool isFirstLogin, bool isSuccess = true, Exception error = null)
        {
            AccessToken = accessToken;
            UserId = userId;
            IsFirstLogin = isFirstLogin;
            IsSuccess = isSuccess;
            Error = error;
        }

        /// <summary>
        /// Failure form: empty token and ID, IsFirstLogin false, and the given exception.
        /// </summary>
        public CotcFacebookAuthResult(Exception error)
        {
            AccessToken = string.Empty;
            UserId = string.Empty;
            IsFirstLogin = false;
            IsSuccess = false;
            Error = error;
        }

        public override string ToString()
        {
            return string.Format("[CotcFacebookAuthResult: AccessToken={0}, UserId={1}, IsFirstLogin={2}, IsSuccess={3}, Error={4}]", AccessToken, UserId, IsFirstLogin, IsSuccess, Error);
        }
    }
}
