// Level data of a multi-layer tile: how many hit points it starts with.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class MultiLayerTileEntityData : TileEntityData
    {
        public int Hp = 1;

        public override int Health
        {
            get { return Hp; }
        }
    }
}
