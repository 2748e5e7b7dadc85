// A goal object whose goal icon is replaced by another sprite.
using UnityEngine;

[System.Serializable]
public class GoalObjectSpriteData
{
    public AbstractAssetData goalObject;
    public Sprite overideGoalIcon;
}
