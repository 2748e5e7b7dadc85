/*
 * Colored tile that, the first time its hit points reach zero, also despawns its reserved grids
 * and all tiles on its grids; later calls do nothing.
 */
using UnityEngine;
using Zenject;

public class TileFourColoredBox : ColoredTile
{
    public TileFourColoredBox() : base()
    {
    }

    [Inject]
    GameController _gameController;

    bool isDestroyed = false;

    void Start()
    {
        checkDirection = true;
    }

    protected override void OnZeroHp()
    {
        if (!isDestroyed)
        {
            isDestroyed = true;
            base.OnZeroHp();
            DespawnReservedGrids(true);
            grids.DespawnAllTiles(null, false);
        }
    }
}
