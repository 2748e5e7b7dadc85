/*
 * Result of a localized price lookup, carrying the currency code, price and localized price
 * strings.
 */
using System;

namespace Fentaza.Dreamscapes
{
    public class IAPLocalizedPriceResult : IAPResult
    {
        public string CurrencyCode;
        public string Price;
        public string LocalPrice;

        /// <summary>
        /// Passes an empty ID to the base, so IsSuccess reports false unless IapID is assigned
        /// later.
        /// </summary>
        public IAPLocalizedPriceResult(Exception error, bool? cancelled, string currencyCode, string price, string localPrice) : base(error, cancelled, string.Empty)
        {
            CurrencyCode = currencyCode;
            Price = price;
            LocalPrice = localPrice;
        }
    }
}
