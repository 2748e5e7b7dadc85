// The look of a bomb made in one colour: the colour tile it belongs to, its sprite and its frame animation.
using System;
using UnityEngine;

[Serializable]
public class ExplosiveColorPair
{
    public TileData explosiveColorKey;
    public Sprite explosiveColorSprite;
    public RuntimeAnimatorController frameAnimator;
}
