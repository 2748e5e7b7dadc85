/*
 * Base ScriptableObject for tile, grid, decoration and special assets. It uses dataName as the
 * TileId key, keeps a serialized goal type, and exposes a Sprite that stays null unless a subclass
 * overrides it.
 */
using UnityEngine;

public class AbstractAssetData : ScriptableObject, ITileData, IGoalObject
{ 
    public string dataName;
    public string displayName;
    public GameObject dataPrefab;

    [SerializeField] private GoalType dataGoalType;

    [InheritTypeList(typeof(Fentaza.Dreamscapes.EntityBehaviourData))]
    public string desiredEntityClass; 

    public string GetAssetPath()
    {
        return string.Empty;
    }

    public virtual string TileId
    {
        get
        {
            // TileDataCenter uses this value as the dictionary key, so two assets with the same
            // dataName collide there.
            return dataName;
        }
    }

    public GoalType goalType
    {
        get
        {
            return dataGoalType;
        }
        set
        {
            dataGoalType = value;
        }
    }

    public virtual Sprite Sprite
    {
        get
        {
            return null;
        }
    }
}
