/*
 * Checks a purchase receipt and hands a bool and a string to the callback.
 */
using System;
namespace Fentaza.Analytics
{
    public interface ITrackingIAPService
    {
        void ValidateIAP(string productIdentifier, string transactionId, decimal price, string priceString, string currency, string receipt, string signature, Action<bool, string> callback);
    }
}
