// Part of the 05-Match-Three composition: the tile producer's prefab that its data (Resources "ScriptableObject/Tile
// Data/Pancake") points at. A blocker that loses a layer to each match beside it; filled, it shows the piece it
// produces (the cherry), which its last layer gives to the goals.
using UnityEngine;
using static Compose;

public static class MatchThreeTileProducer
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/TileProducer", BuildTileProducer);
    }

    static GameObject BuildTileProducer()
    {
        var go = Scene05MatchThree.BuildTile<TileProducerEntityBehaviour>("TileProducer");
        var producer = go.GetComponent<TileProducerEntityBehaviour>();
        producer.producedSprite = Child(go, "Produced").AddComponent<SpriteRenderer>();
        producer.OnCompleteDespawnEvent = new UnityEngine.Events.UnityEvent();
        return go;
    }
}
