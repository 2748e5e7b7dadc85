// Part of the 05-Match-Three composition: the board pieces' prefabs the piece data (Resources "ScriptableObject/Tile
// Data") point at. The countdown bomb: a coloured tile with its turns left drawn in digits; at 0 the level is lost.
using UnityEngine;
using static Compose;

public static class MatchThreePieces
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/CountdownBomb", BuildCountdownBomb);
    }

    static GameObject BuildCountdownBomb()
    {
        var go = Scene05MatchThree.BuildTile<ColoredBombTile>("CountdownBomb");
        go.GetComponent<ColoredBombTile>().countdownNumberRenderer = Digits(go, "Countdown");
        return go;
    }

    // A number drawn on a piece in two digit sprites (Tens, Units).
    internal static NumberRenderer Digits(GameObject piece, string name)
    {
        var digits = Child(piece, name).AddComponent<NumberRenderer>();
        for (int i = 0; i < 10; i++)
            digits.digitSprites[i] = Resources.Load<Sprite>("Sprites/MatchThree/Digits/" + i);
        foreach (var place in new[] { "Tens", "Units" })
            digits.digitRenderers.Add(Child(digits.gameObject, place).AddComponent<SpriteRenderer>());
        return digits;
    }
}
