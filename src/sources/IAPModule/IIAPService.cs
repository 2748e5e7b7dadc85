/*
 * Purchase takes an item id and Restore takes nothing. Results arrive through events, one receipt
 * for a purchase and a list for a restore.
 */
using System;
using System.Collections.Generic;

namespace Fentaza.IAP
{
    public interface IIAPService
    {
        event Action<IAPResult, IAPReceipt> onPurchaseComplete;
        event Action<IAPResult, List<IAPReceipt>> onRestoreComplete;

        void Purchase(string itemId);
        void Restore();
    }
}
