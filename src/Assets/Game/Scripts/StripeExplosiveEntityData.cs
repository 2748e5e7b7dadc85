// Explosive tile data of a stripe bomb, with the direction it clears.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class StripeExplosiveEntityData : ExplosiveTileEntityData
    {
        public StripeDirection stripeDirection = StripeDirection.HORIZONTAL;

        public StripeExplosiveEntityData()
        {
        }

        public StripeExplosiveEntityData(TileData tileData)
        {
            entityData = tileData;
        }
    }
}
