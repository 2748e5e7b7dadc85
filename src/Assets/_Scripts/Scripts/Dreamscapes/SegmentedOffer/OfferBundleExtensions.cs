/*
 * Loads a local offer's banner sprite from Resources by its imagePath.
 */
using UnityEngine;

public static class OfferBundleExtensions
{
    public static Sprite LoadLocalOfferBundleBannerSpriteFromResources(this OfferBundle offerBundle)
    {
        return Resources.Load<Sprite>("IAP Schedule Banner/" + offerBundle.imagePath);
    }
}
