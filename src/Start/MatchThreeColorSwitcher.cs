// Part of the 05-Match-Three composition: the colour switcher's prefab (Resources "ScriptableObject/Special Data/Color
// Switcher" points at it), a special entity over one grid that gives that grid's tile another colour after each turn.
using UnityEngine;

public static class MatchThreeColorSwitcher
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ColorSwitcher", BuildColorSwitcher);
    }

    static GameObject BuildColorSwitcher()
    {
        var go = new GameObject("ColorSwitcher");
        var switcher = go.AddComponent<ColorSwitcher>();
        switcher.spriteRenderer = go.AddComponent<SpriteRenderer>();
        switcher.changeColorParticlePrefab = Resources.Load<GameObject>("Prefabs/MatchThree/Effect");
        return go;
    }
}
