/*
 * Asset data that supplies its own sprite: Sprite returns the serialized dataSprite instead of the
 * base class's null.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Common Data", fileName = "Common Data", order = 0)]
public class SpritedAssetData : AbstractAssetData
{
    public Sprite dataSprite;

    public override Sprite Sprite
    {
        get
        {
            return dataSprite;
        }
    }
}
