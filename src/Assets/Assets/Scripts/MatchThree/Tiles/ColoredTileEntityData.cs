// Level data of a tile that takes a colour: the colour tile it currently shows.
using System;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ColoredTileEntityData : TileEntityData
    {
        public TileData tileColor;

        public override Sprite Sprite
        {
            get { return tileColor != null ? tileColor.Sprite : base.Sprite; }
        }
    }
}
