// Part of the 05-Match-Three composition: the water stream's prefab (Resources "ScriptableObject/Special Data/Water
// Stream" points at it), a special entity over one grid that pushes that grid's tile on to the next grid of the stream
// after each turn.
using UnityEngine;

public static class MatchThreeWaterStream
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/WaterStream", () => new GameObject("WaterStream").AddComponent<WaterStream>().gameObject);
    }
}
