/*
 * When the system starts, it instantiates one view object at the board centre for each initial
 * booster that has a view prefab. It keeps the system in its running phase until every one of
 * those objects has been destroyed, then stops. Between Initialize and Dispose it also listens for
 * the initial-booster signal and spawns a pooled effect at each explosive tile's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BoosterViewSystem : MatchThreePostStartBaseSystem
    {
        [Inject] private BookKeepingMatchThreeLoadData _bookKeepingMatchThreeLoadData;
        [Inject] private MatchThreeSpecialAsset _matchThreeSpecialAsset;
        [Inject] private MatchThreeSetting _matchThreeSetting;
        [Inject] private MatchThreeSignal.InitBoosterSpawnedSignal _initBoosterSpawnedSignal;

        [Inject(Id = "DynamicPoolExplosion")] protected DynamicPoolManager _dynamicPoolManager;
        private List<GameObject> boosterViewObjectList;

        public override void Initialize()
        {
            base.Initialize();
            // Paired with the Unlisten in Dispose, so the handler only fires while the system is
            // alive.
            _initBoosterSpawnedSignal.Listen(HandleInitBoosterSpawned);
        }

        public override void Dispose()
        {
            base.Dispose();
            _initBoosterSpawnedSignal.Unlisten(HandleInitBoosterSpawned);
        }

        public override void OnSystemStart()
        {
            boosterViewObjectList = new List<GameObject>();
            // With no initial booster list, no views are created and the running phase ends at
            // once.
            if (!ReferenceEquals(_bookKeepingMatchThreeLoadData.initBoosters, null))
            {
                for (int i = 0, max = _bookKeepingMatchThreeLoadData.initBoosters.Count; i < max; i++)
                {
                    if (_bookKeepingMatchThreeLoadData.initBoosters[i].boosterViewPrefab != null)
                    {
                        boosterViewObjectList.Add(GameObject.Instantiate(_bookKeepingMatchThreeLoadData.initBoosters[i].boosterViewPrefab, (Vector3)_matchThreeSetting.centerPosition, Quaternion.identity));
                    }
                }
            }
        }

        public override IEnumerator OnSystemRunning()
        {
            // The list is built in OnSystemStart, which must therefore run before this.
            int boosterViewCount = boosterViewObjectList.Count;
            if (boosterViewCount > 0)
            {
                bool isAllBoosterViewDestroyed = false;
                while (!isAllBoosterViewDestroyed)
                {
                    isAllBoosterViewDestroyed = true;
                    for (int i = 0; i < boosterViewCount; i++)
                    {
                        // A destroyed GameObject compares equal to null under Unity's equality, so
                        // this polls once per frame until all views are gone.
                        if (boosterViewObjectList[i] != null)
                        {
                            isAllBoosterViewDestroyed = false;
                            break;
                        }
                    }
                    yield return null;
                }
            }
            base.StopAction();
            yield return null;
        }

        public override void OnSystemFinished()
        {
        }

        private void HandleInitBoosterSpawned(List<ExplosiveTile> expTiles)
        {
            // Without an effect asset configured, the signal is ignored.
            if (_matchThreeSpecialAsset.spawnInitBoosterEffect == null)
                return;
            if (!ReferenceEquals(expTiles, null))
            {
                for (int i = 0; i < expTiles.Count; i++)
                {
                    _dynamicPoolManager.SpawnObject(_matchThreeSpecialAsset.spawnInitBoosterEffect, expTiles[i].transform.position);
                }
            }
        }

    }
}
