/*
 * Spawns the visual effect for a bomb combo whenever the combo-executed signal fires. The class
 * listens between Initialize and Dispose, and for each combo it looks up the combo data from the
 * two explosive types. It then spawns that data's effect prefab from the shared explosion pool at
 * a position chosen either by an override grid or by the combo's position setting.
 */
using System;
using UnityEngine;
using Fentaza.Dreamscapes;
using Zenject;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class BombComboEffectManager : IInitializable, IDisposable
{

    [Inject]
    private MatchThreeSetting matchThreeSetting;

    [Inject]
    private MatchThreeBombComboDataCollection matchThreeBombComboDataCollection;

    [Inject(Id = "DynamicPoolExplosion")]
    private DynamicPoolManager _dynamicPoolManager;

    [Inject]
    private BombComboExecutedSignal bombComboExecutedSignal;

    //PUBLIC_METHODS

    public void Initialize()
    {
        // Initialize and Dispose must stay paired so the handler is removed exactly once for each
        // time it is added.
        bombComboExecutedSignal.Listen(HandleBombComboExecuted);
    }

    public void Dispose()
    {
        bombComboExecutedSignal.Unlisten(HandleBombComboExecuted);
    }

    //PRIVATE_METHODS

    private void HandleBombComboExecuted(ExplosiveTile exp1, ExplosiveTile exp2, GridTile overrideGrid)
    {
        // The lookup uses the first tile's type and then the second's; combos with no data are
        // ignored.
        MatchThreeBombComboData data = matchThreeBombComboDataCollection.GetCombo(exp1.ExplosiveData.explosiveType, exp2.ExplosiveData.explosiveType);
        if (data == null)
        {
            return;
        }

        // A combo that has data but no effect prefab also spawns nothing.
        if (data.explosionEffectPrefab == null)
        {
            return;
        }

        Vector3 spawnPosition = Vector3.zero;

        // A supplied override grid always wins over the combo's configured position.
        if (overrideGrid != null)
        {
            spawnPosition = overrideGrid.transform.position;
        }
        else
        {

            switch (data.explosionComboPosition)
            {
                case ExplosionComboPosition.SOURCE_TILE:
                    spawnPosition = exp1.grid.transform.position;
                    break;
                case ExplosionComboPosition.TARGET_TILE:
                    spawnPosition = exp2.grid.transform.position;
                    break;
                case ExplosionComboPosition.CENTER_TILE:
                    // A factor of 0.5 gives the midpoint, so tiles at (0,0) and (2,0) spawn the
                    // effect at (1,0). An enum value with no case here leaves the position at
                    // Vector3.zero.
                    spawnPosition = Vector3.Lerp(exp1.grid.transform.position, exp2.grid.transform.position, 0.5f);
                    break;
                case ExplosionComboPosition.CENTER_SCREEN:
                    spawnPosition = matchThreeSetting.centerPosition;
                    break;
            }

        }

        _dynamicPoolManager.SpawnObject(data.explosionEffectPrefab, spawnPosition);
    }
}
