// Part of the 05-Match-Three composition: the prefabs of the tiles that lose a coloured piece to each match of that
// colour beside them (ColoredTile), the piece data (Resources "ScriptableObject/Tile Data") point at. The coloured tile
// shows a red and a blue piece, hit from any side; the four-coloured box one piece a side, each taken only by a match
// of its colour on that side (the direction a neighbour's despawn reaches it: a match on its left reaches it going
// RIGHT). With no piece left the tile goes; the box then clears the whole board.
using UnityEngine;
using static Compose;

public static class MatchThreeColoredTiles
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ColoredTile", () => Build<ColoredTile>("ColoredTile",
            ("Red", NeighbourDirection.SELF), ("Blue", NeighbourDirection.SELF)));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/FourColoredBox", () => Build<TileFourColoredBox>("FourColoredBox",
            ("Left", "Red", NeighbourDirection.RIGHT), ("Right", "Blue", NeighbourDirection.LEFT),
            ("Top", "Green", NeighbourDirection.BOTTOM), ("Bottom", "Yellow", NeighbourDirection.TOP)));
    }

    static GameObject Build<T>(string name, params (string colour, NeighbourDirection direction)[] pieces) where T : ColoredTile =>
        Build<T>(name, System.Array.ConvertAll(pieces, p => (p.colour, p.colour, p.direction)));

    // The tile with one child a piece: its sprite and the colour and direction of the match that takes it.
    static GameObject Build<T>(string name, params (string side, string colour, NeighbourDirection direction)[] pieces) where T : ColoredTile
    {
        var go = Scene05MatchThree.BuildTile<T>(name);
        var tile = go.GetComponent<T>();
        tile.colorTiles = new System.Collections.Generic.List<SingleColorTile>();
        foreach (var (side, colour, direction) in pieces)
        {
            var piece = Child(go, side);
            piece.AddComponent<SpriteRenderer>();
            var colorTile = piece.AddComponent<SingleColorTile>();
            colorTile.expectedTileData = Resources.Load<TileData>("ScriptableObject/Tile Data/!Colored Tile/" + colour);
            colorTile.expectedMatchDirection = direction;
            tile.colorTiles.Add(colorTile);
        }
        return go;
    }
}
