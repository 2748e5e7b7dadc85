/*
 * Result of a restore attempt, which has an empty ID.
 */
using System;

namespace Fentaza.Dreamscapes
{
    public class IAPRestoreResult : IAPResult
    {
        public IAPRestoreResult(Exception error, bool? cancelled) : base(error, cancelled, string.Empty)
        {
        }
    }
}
