/*
 * Exit cell that, during the animation state, pulls only tiles matching desiredTileData from the
 * cell above and force-despawns each matching tile it is assigned.
 */
using UnityEngine;
using Zenject;

public class WayoutGrid : GridTile {
    [Inject] protected GameController _gameController;

    public TileData desiredTileData;

    protected override bool IsValidToPull(GridTile other) {
        return base.IsValidToPull(other) && other.HasTile() && other.tile.tileData.Equals(desiredTileData);
    }

    protected override void CheckOtherGrid() {
        if (_gameController.currentGameState == GameState.ON_ANIMATION) {
            if (CheckTopGrid()) {

            }
        }
    }

    public override void AssignTile(Tile tile) {
        if (tile.tileData.Equals(desiredTileData)) {
            tile.ForceDespawnImmortal(true);
        }
    }
}
