// Part of the 05-Match-Three composition: the multi-layer tile's prefab that its data (Resources "ScriptableObject/Tile
// Data/Multi Layer Tile") points at. A blocker that loses a layer (its sprite for the hit points left) to each match beside it.
using UnityEngine;

public static class MatchThreeMultiLayerTile
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/MultiLayerTile", BuildMultiLayerTile);
    }

    static GameObject BuildMultiLayerTile()
    {
        var go = Scene05MatchThree.BuildTile<MultiLayerTileEntityBehaviour>("MultiLayerTile");
        go.GetComponent<MultiLayerTileEntityBehaviour>().OnCompleteDespawnEvent = new UnityEngine.Events.UnityEvent();
        return go;
    }
}
