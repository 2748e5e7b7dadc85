// The tutorial grid of 05-Match-Three (TutorialGridGenerator, a makers' tool run from the inspector: its cells over the
// 9x9 board, one unit apart, generated from a blank cell prefab by its [Inspect] GenerateGrids, removed by ClearGrids).
using UnityEngine;

public static class TutorialGrid
{
    const string CellPrefab = "Prefabs/MatchThree/TutorialGridCell";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register() => EngineHost.RegisterPrefab(CellPrefab, () => new GameObject("TutorialGridCell", typeof(SpriteRenderer)));

    public static void Add()
    {
        var generator = new GameObject("TutorialGrid").AddComponent<TutorialGridGenerator>();
        generator.gridPrefab = Resources.Load<GameObject>(CellPrefab);
        generator.gridGap = new Vector2(1f, -1f);
    }
}
