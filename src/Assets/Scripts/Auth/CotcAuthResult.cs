/*
 * Login outcome from CotcService, carrying user ID and email. The exception-only constructor
 * builds a failure with empty strings instead of nulls.
 */
using System;

namespace Fentaza.Auth
{
    public class CotcAuthResult : IAuthResult
    {
        public string UserId { get; private set; }
        /// <summary>
        /// Email is a public mutable field, unlike the read-only properties.
        /// </summary>
        public string Email;
        public bool IsSuccess { get; private set; }
        public Exception Error { get; private set; }

        /// <summary>
        /// isSuccess defaults to true, so passing only the two IDs means success.
        /// </summary>
        public CotcAuthResult(string userId, string email, bool isSuccess = true, Exception error = null)
        {
            UserId = userId;
            Email = email;
            IsSuccess = isSuccess;
            Error = error;
        }

        public CotcAuthResult(Exception error)
        {
            UserId = string.Empty;
            Email = string.Empty;
            IsSuccess = false;
            Error = error;
        }

        public override string ToString()
        {
            return string.Format("[CotcAuthResult: UserId={0}, Email={1}, IsSuccess={2}, Error={3}]", UserId, Email, IsSuccess, Error);
        }
    }
}
