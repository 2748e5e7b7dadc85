/*
 * Spreads this tile's type onto a neighbour. GetChocolateCandidates checks the four orthogonal
 * neighbours with IsValidToChangeToChocolate. ChangeRandomNeighbourToChocolate picks one candidate
 * at random, despawns only that tile, replaces it with this tile's tileData and plays an idle
 * frame animation on the new tile. IsValidToSpreadChocolate only reports that this tile has no
 * decoration; nothing here calls it, so callers decide when spreading happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChocolateTile : Tile {
    /// <summary>
    /// A neighbour qualifies only if it is matchable, undecorated and moveable, and its grid is
    /// also moveable; failing any one check keeps it out of the candidate list.
    /// </summary>
    bool IsValidToChangeToChocolate(Tile tile) {
        return tile.IsMatchable () && !tile.HasDecoration () && tile.IsMoveable (false) && tile.grid.IsMoveAble (true, false);
    }

    public bool IsValidToSpreadChocolate() {
        return !HasDecoration ();
    }
    public void ChangeRandomNeighbourToChocolate () {
        var candidates = GetChocolateCandidates ();

        if (candidates.Count > 0) {
            Debug.Log ("<color=#AA5500>I cursed you become a chocolate</color>");

            // The integer overload of Random.Range excludes its upper bound, so the index is
            // always 0..Count-1; with two candidates it is 0 or 1.
            var randomPos = Random.Range (0, candidates.Count);

            // The old tile is despawned first; ChangeToTile is then called on the same candidate
            // reference and returns the replacement tile that gets the animation.
            candidates [randomPos].DespawnTileOnly ();
            var newTile = candidates [randomPos].ChangeToTile (tileData);
            newTile.tileFrameAnimator.Idle2 ();
        }
    }
    /// <summary>
    /// Candidates are gathered in a fixed order (top, bottom, left, right) and missing neighbours
    /// are skipped, so the list holds 0 to 4 tiles and is empty rather than null when none qualify.
    /// </summary>
    public List<Tile> GetChocolateCandidates() {
        List<Tile> tiles = new List<Tile> ();
        Tile tile;

        tile = GetNeighbourTile (NeighbourDirection.TOP, Tile.TileCompareOption.ALL);
        if (tile != null) {
            if (IsValidToChangeToChocolate (tile))
                tiles.Add (tile);
        }

        tile = GetNeighbourTile (NeighbourDirection.BOTTOM, Tile.TileCompareOption.ALL);
        if (tile != null) {
            if (IsValidToChangeToChocolate (tile))
                tiles.Add (tile);
        }

        tile = GetNeighbourTile (NeighbourDirection.LEFT, Tile.TileCompareOption.ALL);
        if (tile != null) {
            if (IsValidToChangeToChocolate (tile))
                tiles.Add (tile);
        }

        tile = GetNeighbourTile (NeighbourDirection.RIGHT, Tile.TileCompareOption.ALL);
        if (tile != null) {
            if (IsValidToChangeToChocolate (tile))
                tiles.Add (tile);
        }

        return tiles;
    }
}
