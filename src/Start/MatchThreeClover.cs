// Part of the 05-Match-Three composition: the clover's prefabs. The clover tile (Resources "ScriptableObject/Tile Data/
// Clover") cannot be matched nor destroyed, only falls; the clover receiver (".../Special Data/Clover Receiver") under its
// grid takes in a clover that lands there.
using UnityEngine;
using static Compose;

public static class MatchThreeClover
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Clover", () => Scene05MatchThree.BuildTile<CloverTile>("Clover"));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/CloverReceiver", BuildCloverReceiver);
    }

    static GameObject BuildCloverReceiver()
    {
        var go = new GameObject("CloverReceiver");
        var receiver = go.AddComponent<CloverReceiver>();
        receiver.spriteRenderer = go.AddComponent<SpriteRenderer>();
        receiver.receiverTransform = Child(go, "Receiver").transform;
        receiver.receiverTransform.localPosition = Vector3.down;   // the clover goes in below its grid
        receiver.cloverTileData = Resources.Load<TileData>("ScriptableObject/Tile Data/Clover");
        return go;
    }
}
