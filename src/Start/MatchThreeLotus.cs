// Part of the 05-Match-Three composition: the lotus's prefab (Resources "ScriptableObject/Grid Decoration Data/Lotus"
// points at it), a grid decoration under the tiles: a match on its grid takes a layer (its sprite for the layers left),
// the last one counts for the goal; moved with its grid's content, it glides there showing its move effect.
using UnityEngine;
using static Compose;

public static class MatchThreeLotus
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Lotus", BuildLotus);
    }

    static GameObject BuildLotus()
    {
        var go = new GameObject("Lotus");
        var lotus = go.AddComponent<Lotus>();
        EngineHost.SetField(lotus, "spriteRenderer", go.AddComponent<SpriteRenderer>());
        lotus.lotusMoveTransform = Child(go, "Move").transform;
        lotus.lotusMoveEffect = Child(lotus.lotusMoveTransform.gameObject, "MoveEffect").AddComponent<ParticleSystem>();
        return go;
    }
}
