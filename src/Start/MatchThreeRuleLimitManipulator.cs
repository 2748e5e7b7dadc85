// Part of the 05-Match-Three composition: the +moves piece's prefab (Resources "ScriptableObject/Tile Data/Plus Moves"
// points at it): a tile with its RuleLimitManipulator, whose number (the level's limitAdd) is drawn in digits; when a
// match beside it clears the tile, its number is added to the moves left (or to the time of a TIME_ATTACK level).
using UnityEngine;

public static class MatchThreeRuleLimitManipulator
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/PlusMoves", BuildPlusMoves);
    }

    static GameObject BuildPlusMoves()
    {
        var go = Scene05MatchThree.BuildTile<Tile>("PlusMoves");
        go.AddComponent<RuleLimitManipulator>().ruleNumberRenderer = MatchThreePieces.Digits(go, "Limit");
        return go;
    }
}
