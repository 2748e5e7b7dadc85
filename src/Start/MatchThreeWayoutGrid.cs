// Part of the 05-Match-Three composition: the way-out grid's prefab (Resources "ScriptableObject/Grid Data/Way Out"
// points at it): a board cell that takes in only its desired tile, the treasure (Resources "ScriptableObject/Tile
// Data/Treasure"), from the cell above; the treasure that reaches it leaves the board and counts for the goal.
using UnityEngine;

public static class MatchThreeWayoutGrid
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/WayoutGrid", BuildWayoutGrid);
    }

    static GameObject BuildWayoutGrid()
    {
        var go = Scene05MatchThree.BuildGrid<WayoutGrid>("WayoutGrid");
        go.GetComponent<WayoutGrid>().desiredTileData = Resources.Load<TileData>("ScriptableObject/Tile Data/Treasure");
        return go;
    }
}
