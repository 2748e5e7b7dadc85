using System.Collections.Generic;

namespace Fentaza.Economy
{
    /// <summary>The player's economy inventory: owned item instances and virtual currency balances.</summary>
    public class PFInventory
    {
        public class Item
        {
            public string ItemId;
            public string ItemInstanceId;
            public int RemainingUses;
        }

        public List<Item> Items = new List<Item>();
        public Dictionary<string, int> VirtualCurrencies = new Dictionary<string, int>();
    }
}
