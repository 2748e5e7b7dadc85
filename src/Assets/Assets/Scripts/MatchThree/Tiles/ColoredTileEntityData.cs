// Level data of a tile that takes a colour: the colour tile it currently shows.
using System;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ColoredTileEntityData : TileEntityData
    {
        public TileData tileColor;

        // A level file names the colour (its dataName); the colour is the tile asset under Resources.
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            tileColor = AssetNamed(tileColor);
        }

        public override Sprite Sprite
        {
            get { return tileColor != null ? tileColor.Sprite : base.Sprite; }
        }
    }
}
