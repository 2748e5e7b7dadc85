/*
 * Stripe orientation, either vertical or horizontal.
 */
namespace Fentaza.Dreamscapes
{
    public enum StripeDirection
    {
        VERTICAL,
        HORIZONTAL,
    }
}
