/*
 * Store platforms with fixed integer values; Other is zero and the default.
 */
namespace Fentaza.IAP
{
    public enum AppStoreType
    {
        Other     = 0,
        GooglePlay   = 1,
        iTunes       = 2
    }
}
