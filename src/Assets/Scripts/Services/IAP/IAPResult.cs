/*
 * Common base for IAP results: an error, a nullable cancel flag and the product ID.
 */
using System;
using UnityEngine.Purchasing;

namespace Fentaza.Dreamscapes
{
    public class IAPResult
    {
        public string IapID;

        public IAPResult(Exception error, bool? cancelled, string iapID)
        {
            Error = error;
            Cancelled = cancelled;
            IapID = iapID;
        }

        public Exception Error
        {
            get; set;
        }

        public bool? Cancelled
        {
            get; set;
        }

        /// <summary>
        /// Success requires all three checks to pass: no error, not cancelled, and a non-empty ID.
        /// A null Cancelled counts as not cancelled, so Error null, Cancelled null and a set ID
        /// give true.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                if (Error != null)
                {
                    return false;
                }

                if (Cancelled.HasValue)
                {
                    if (Cancelled.Value)
                    {
                        return false;
                    }
                }

                if (string.IsNullOrEmpty(IapID))
                {
                    return false;
                }

                return true;
            }
        }
    }
}
