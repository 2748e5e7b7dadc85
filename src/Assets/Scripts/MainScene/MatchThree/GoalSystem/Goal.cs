/*
 * Serializable goal definition holding a type, a target asset and a required count. Its icon comes
 * from the target's sprite when the target is a SpritedAssetData, and from goalIcon otherwise.
 */
using UnityEngine;

[System.Serializable]
public class Goal
{
    public GoalType goalType;
    public Sprite goalIcon;
    public AbstractAssetData dataTarget;

    public int target;

    public Goal()
    {

    }

    public Goal(int target)
    {
        this.target = target;
    }

    public Sprite GoalIcon
    {
        get
        {
            if(dataTarget is SpritedAssetData)
            {
                SpritedAssetData temp = (SpritedAssetData)dataTarget;
                return temp.dataSprite;
            }else
            {
                return goalIcon;
            }
        }
    }

    public virtual string GetGoalDescription()
    {
        string result = string.Empty;

        // The format {0:0} prints the count as a whole number, so a target of 12 gives "X 12".
        result = string.Format("X {0:0}", target);

        return result;
    }
}
