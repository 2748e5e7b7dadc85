// Level data of a coloured bomb tile: the turns left before it goes off.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ColoredBombTileEntityData : ColoredTileEntityData
    {
        public int countDown;
    }
}
