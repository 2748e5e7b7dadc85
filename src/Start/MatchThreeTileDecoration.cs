// Part of the 05-Match-Three composition: the tile decoration's prefab that its data (Resources "ScriptableObject/Tile
// Decoration/Tile Decoration") points at. It covers a tile, which cannot be moved but matches through it; each match of
// the tile takes one of its layers (its front sprite for the layers left) instead of the tile.
using UnityEngine;
using static Compose;

public static class MatchThreeTileDecoration
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/TileDecoration", BuildTileDecoration);
    }

    static GameObject BuildTileDecoration()
    {
        var go = new GameObject("TileDecoration");
        var decoration = go.AddComponent<TileDecoration>();
        EngineHost.SetField(decoration, "frontSpriteRenderer", Child(go, "Front").AddComponent<SpriteRenderer>());
        decoration.animator = go.AddComponent<Animator>();
        return go;
    }
}
