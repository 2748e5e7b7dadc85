// Part of the 05-Match-Three composition: the gnome's prefab (Resources "ScriptableObject/Special Data/Gnome" points at
// it), a special entity of width x height grids under lotuses; it is freed (and counts for its goal) once the last
// lotus over it is cleared.
using UnityEngine;

public static class MatchThreeGnome
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Gnome", BuildGnome);
    }

    static GameObject BuildGnome()
    {
        var go = new GameObject("Gnome");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Gnome>();
        return go;
    }
}
