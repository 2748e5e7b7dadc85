// Level data of a bomb tile: its explosive kind and the colour it was made in (its sprite follows that colour).
using System;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ExplosiveTileEntityData : TileEntityData
    {
        public TileData tileColor;

        // A level file names the colour (its dataName); the colour is the tile asset under Resources.
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            tileColor = AssetNamed(tileColor);
        }

        public ExplosiveData ExplosiveData
        {
            get { return entityData as ExplosiveData; }
        }

        public override Sprite Sprite
        {
            get
            {
                if (ExplosiveData != null && tileColor != null)
                {
                    Sprite colored = ExplosiveData.GetSpriteForColor(tileColor);
                    if (colored != null) return colored;
                }
                return base.Sprite;
            }
        }
    }
}
