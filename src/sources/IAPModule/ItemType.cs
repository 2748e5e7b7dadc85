/*
 * Product kinds: consumable, non-consumable and subscription.
 */
namespace Fentaza.IAP
{
    public enum ItemType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
