// Part of the 05-Match-Three composition: the chocolate piece's prefab (Resources "ScriptableObject/Tile Data/Chocolate"
// points at it). A tile that neither moves nor matches, cleared by a match beside it; after each move
// ChocolateTileController turns a neighbour into chocolate, its frame animator playing the new piece's Idle2.
using UnityEngine;

public static class MatchThreeChocolate
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Chocolate", BuildChocolate);
    }

    static GameObject BuildChocolate()
    {
        var go = Scene05MatchThree.BuildTile<ChocolateTile>("Chocolate");
        go.GetComponent<ChocolateTile>().tileFrameAnimator = go.AddComponent<TileFrameAnimator>();
        return go;
    }
}
