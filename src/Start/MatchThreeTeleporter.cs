// Part of the 05-Match-Three composition: the teleporter's prefab (Resources "ScriptableObject/Special Data/Teleporter"
// points at it): its receiver takes the tile of the level's (col, row) and its spawner drops it on (spawnerColumn,
// spawnerRow) when that grid needs one.
using UnityEngine;
using static Compose;

public static class MatchThreeTeleporter
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Teleporter", BuildTeleporter);
    }

    static GameObject BuildTeleporter()
    {
        var go = new GameObject("Teleporter");
        var teleporter = go.AddComponent<Teleporter>();
        teleporter.teleportReceiver = End<TeleportReceiver>(go, "Teleport Receiver");
        teleporter.teleportSpawner = End<TeleportSpawner>(go, "Teleport Spawner");
        return go;
    }

    static T End<T>(GameObject teleporter, string name) where T : Component
    {
        var end = Child(teleporter, name);
        end.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/MatchThree/Special/" + name);
        return end.AddComponent<T>();
    }
}
