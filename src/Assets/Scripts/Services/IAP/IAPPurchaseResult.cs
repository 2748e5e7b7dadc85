/*
 * Result of a purchase attempt, adding the decimal price and currency code to the shared fields.
 */
using System;

namespace Fentaza.Dreamscapes
{
    public class IAPPurchaseResult : IAPResult
    {
        public decimal Price;
        public string CurrencyCode;

        public IAPPurchaseResult(Exception error, bool? cancelled, decimal price, string currencyCode, string iapID) : base(error, cancelled, iapID)
        {
            Price = price;
            CurrencyCode = currencyCode;
        }
    }
}
