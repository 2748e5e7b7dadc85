/*
 * Holds the outcome of an in-app purchase attempt as three read-only values, all set once by the
 * constructor.
 */
using System;

namespace Fentaza.IAP
{
    public class IAPResult
    {
        /// <summary>
        /// Callers need only the success flag; cancellation defaults to false and error to null.
        /// </summary>
        public IAPResult(bool isSuccess, bool isCancelled = false, System.Exception error = null)
        {
            this.IsSuccess = isSuccess;
            this.IsCancelled = isCancelled;
            this.Error = error;
        }
        public bool IsSuccess { get; }
        public System.Exception Error { get; }
        public bool IsCancelled { get; }
    }
}
