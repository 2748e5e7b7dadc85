// Part of the 05-Match-Three composition: the bees' prefab (Resources "ScriptableObject/Special Data/Hoppler" points at
// it), a special entity that sits on a layered cake (the multi-layer tile). After each move HopplerController flies it
// to another cake; when its cake is cleared, the cake becomes a bee tile (Tile Data "Bee", the goal) and it leaves.
using UnityEngine;
using static Compose;

public static class MatchThreeBees
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Hoppler", BuildHoppler);
    }

    static GameObject BuildHoppler()
    {
        var go = new GameObject("Hoppler");
        go.AddComponent<DynamicPoolObject>();
        var hoppler = go.AddComponent<Hoppler>();
        hoppler.hopplerAnimator = go.AddComponent<Animator>();
        hoppler.hopplerTileData = Resources.Load<TileData>("ScriptableObject/Tile Data/Bee");
        hoppler.layeredCakeTileData = Resources.Load<TileData>("ScriptableObject/Tile Data/Multi Layer Tile");
        hoppler.beeObject = Child(go, "Bee");
        hoppler.beeObject.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Special/Hoppler");
        hoppler.curveXMovement = hoppler.curveYMovement = Scene05MatchThree.Linear();
        return go;
    }
}
