/*
 * Categories of purchase prize data; STANDARD is value zero and so the default.
 */
namespace Fentaza.Dreamscapes
{
    public enum IAPPrizeDataType
    {
        STANDARD,
        BUNDLE,
        VIP,
        REFERENCE,
        OTHER,
        PACK
    }
}
