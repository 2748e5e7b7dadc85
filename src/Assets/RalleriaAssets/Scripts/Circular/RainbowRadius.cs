/*
 * Runs the rainbow special tile's explosion as coroutines. Trails are drawn from the rainbow to
 * its targets, and each target reacts once its trail arrives. The targets are then cleared, and
 * the rainbow and its grid are removed. A plain explosion targets every tile of one randomly
 * chosen matchable kind. A swap picks its behaviour from the partner: a rainbow partner clears the
 * board ring by ring, another explosive partner has same-kind tiles turned into copies of that
 * explosive, and a plain partner clears tiles of its kind. Every path first switches the game
 * state to ON_EXPLODE and ends with FinishExploding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class RainbowRadius : ExplosionRadius
{
    /// <summary>
    /// Spawning through the Zenject container, rather than plain Instantiate, lets each trail
    /// prefab receive its injected dependencies.
    /// </summary>
    [Inject] private DiContainer _container;
    [Inject] private MatchThreeSpecialSetting _specialSetting;
    [Inject] private SmartBombController _smartBombController;
    [Inject] private SolutionCheckerSystem _solutionCheckerSystem;
    [Inject] private MatchThreeBoard _board;
    [Inject] private BoardPool _boardPool;
    [Inject] private Fentaza.Dreamscapes.Audio.MatchPoolAudioControlSystem matchPoolAudioSystem;
    public GameObject rainbowLinePrefab;

    public GameObject rainbowTrailEffectPrefab;

    /// <summary>
    /// Picks the double-rainbow visual. 1 sends trails back and forth between the two rainbows, and
    /// 2 fans them out from their midpoint. Range only limits the inspector; any other value
    /// summons no trails at all.
    /// </summary>
    [Range(1, 2)]
    public int doubleRainbowEffectType = 1;

    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair)
    {
        // Passes the rainbow-specific enable delay to the base Explode overload.
        Explode(explosionData, grid, swapPair, _specialSetting.rainbowEnableDelay);
    }

    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay = true)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        explosionData.SetMatchIdleAnimation(true);

        if (useDelay)
        {
            yield return AddDelay(_specialSetting.rainbowInitialDelay);
        }

        SetParticleOn(true);

        // The target kind is picked at random from matchable tile data, so a rainbow that was not
        // swapped clears one whole kind of tile.
        TileData tile = _boardPool.GetRandomMatchable();

        List<Tile> tiles = _boardPool.GetAllTileWithTileData(tile);
        List<RainbowTrailEffect> lines = new List<RainbowTrailEffect>();

        int count = tiles.Count;

        // One WaitForSeconds instance is reused for every trail, spacing the summons out instead
        // of launching them all in one frame.
        var wait = new WaitForSeconds(_specialSetting.rainbowSummonLineDelay);
        for (int i = 0; i < count; i++)
        {
            // Null entries are skipped and get no trail.
            if (tiles[i] != null)
            {
                RainbowTrailEffect line = _container.InstantiatePrefab(rainbowTrailEffectPrefab)
                    .GetComponent<RainbowTrailEffect>();

                // Parenting keeps the trail's world position, so it stays where Summon places it
                // while sitting under this object.
                line.transform.SetParent(transform, true);
                line.Summon(transform.position, tiles[i].transform.position);
                lines.Add(line);
                
                yield return wait;
            }
        }

        // Polls once per frame until every trail reports finishAnimating. A tile is highlighted in
        // the first frame its trail finishes, and hasChanged stops the highlight from repeating on
        // later frames. Line b is paired with tiles[b] by index.
        bool animationFinished = false;
        int lineCount = lines.Count;

        do
        {
            animationFinished = true;
            
            for (int b = 0; b < lineCount; b++)
            {
                if (lines[b].finishAnimating)
                {
                    if (lines[b].hasChanged == false)
                    {
                        lines[b].hasChanged = true;
                        if (tiles[b] != null) tiles[b].AnimateSelected(true);
                    }
                }else
                {
                    animationFinished = false;
                }
            }
            
            yield return null;
        } while (!animationFinished);

        yield return new WaitForSeconds(_specialSetting.rainbowNormalDelay);
        
        // Trails are destroyed after rainbowNormalDelay and before any target is despawned.
        for (int b = 0; b < lines.Count; b++)
        {
            Destroy(lines[b].gameObject);
        }

        explosionData.SetMatchIdleAnimation(false);
        
        // Highlights are cleared first; each non-null target is then despawned with the inherited
        // expData.
        for (int i = 0; i < count; i++)
        {
            if (tiles[i] != null)
            {
                tiles[i].AnimateSelected(false);
                tiles[i].Despawn(expData, false, false);
            }
        }

        yield return new WaitForSeconds(_specialSetting.rainbowAnimationEndDuration);

        // Teardown order: the rainbow tile disappears, its grid is despawned, the rainbow sound
        // plays, and FinishExploding runs last.
        explosionData.Disappear();
        grid.Despawn();
        matchPoolAudioSystem.PlayExplosiveAudio(ExplosiveType.RAINBOW, false);
        
        FinishExploding();
    }

    /// <summary>
    /// Shares the preamble of Exploding (state change, optional initial delay, particles), then
    /// branches on the partner. The three branches are a rainbow partner, any other explosive
    /// partner, and a plain tile. FinishExploding runs after whichever branch was taken.
    /// </summary>
    protected override IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay = true)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        explosionData.SetMatchIdleAnimation(true);

        if (useDelay)
        {
            yield return AddDelay(_specialSetting.rainbowInitialDelay);
        }

        SetParticleOn(true);

        if (swapPair is ExplosiveTile)
        {
            ExplosiveTile expt = (ExplosiveTile) swapPair;
            if (expt.ExplosiveData.explosiveType == ExplosiveType.RAINBOW) //double rainbow
            {
                // The partner is flagged as exploded and put into its idle animation, because this
                // sequence consumes both rainbows and removes both of them at the end.
                expt.isExploded = true;
                expt.SetMatchIdleAnimation(true);
                List<RainbowTrailEffect> lines = new List<RainbowTrailEffect>();
                var waitDoubleRainbow = new WaitForSeconds(_specialSetting.doubleRainbowSummonTrailDelay);
                
                //doublerainbowEffect1
                if (doubleRainbowEffectType == 1)
                {
                    // Type 1: doubleRainbowTrailCount trails alternate direction. Even indices go
                    // from this tile to the partner and odd ones come back. A count of 4 gives two
                    // each way, one summon delay apart.
                    for (int i = 0; i < _specialSetting.doubleRainbowTrailCount; i++)
                    {
                        RainbowTrailEffect line = _container.InstantiatePrefab(rainbowTrailEffectPrefab)
                            .GetComponent<RainbowTrailEffect>();
                        line.transform.SetParent(transform, true);
                        if (i % 2 == 0)
                        {
                            line.Summon(transform.position, swapPair.transform.position);
                        }
                        else
                        {
                            line.Summon(swapPair.transform.position, transform.position);
                        }

                        lines.Add(line);
                        yield return waitDoubleRainbow;
                    }
                }
                else if (doubleRainbowEffectType == 2)
                {
                    //doublerainbowEffect2
                    Vector3 originPos = (transform.position + swapPair.transform.position) / 2;
                    float trailDistance = 10;
                    int directionCount = 8;
                    for (int i = 0; i < _specialSetting.doubleRainbowTrailCount; i++)
                    {
                        for (int a = 0; a < directionCount; a++)
                        {
                            // Rotating up by -45° times a about Z turns clockwise. So a = 0 points
                            // up, 2 points right, 4 points down and 6 points left. Each ring adds
                            // 8 trails of length 10 from the midpoint, so a count of 3 gives 24
                            // trails.
                            Vector3 dir = Quaternion.Euler(0, 0, -(360f / (float) directionCount) * (float) a) * Vector3.up;
                            Vector3 targetPos = originPos + dir * trailDistance;
                            RainbowTrailEffect line = _container.InstantiatePrefab(rainbowTrailEffectPrefab)
                                .GetComponent<RainbowTrailEffect>();
                            line.transform.SetParent(transform, true);
                            line.Summon(originPos, targetPos);
                            lines.Add(line);
                        }

                        // The delay falls between whole rings of eight, not between single trails.
                        yield return waitDoubleRainbow;
                    }
                }

                RainbowTrailEffect animatedLine = null;
                do
                {
                    // Find returns the first unfinished trail. The loop ends once none remain, and
                    // it always takes at least one frame, even when lines is empty.
                    animatedLine = lines.Find((x) => !x.finishAnimating);
                    yield return null;
                } while (animatedLine != null);
                
                int lineCount = lines.Count;

                for (int i = 0; i < lines.Count; i++)
                {
                    Destroy(lines[i].gameObject);
                }

                // The combo signal carries both rainbow tiles and a null grid.
                bombComboExecutedSignal.Fire(explosionData, expt, null);
                
                // Collects every grid except the two rainbows' own grids, which are despawned
                // separately at the end.
                List<GridTile> affectedGrid = new List<GridTile>();
                _board.ExecuteActionOnAllGrid((obj) =>
                {
                    if (obj.Equals(grid) || obj.Equals(swapPair.grid)) return;
                    affectedGrid.Add(obj);
                });

                var waitExplosionDelay = new WaitForSeconds(_specialSetting.doubleRainbowDelayPerExplode);
                
                int gridCount = affectedGrid.Count;
                // Clears the board in rings outward from this grid. Pass i despawns every
                // remaining grid whose GetGridDistance from this grid equals i, then waits. The
                // loop stops once the list is empty, and a pass that matches nothing still costs
                // one delay.
                for (int i = 0; affectedGrid.Count > 0; i++)
                {
                    // After RemoveAt, the next grid shifts into index a, so a only advances when
                    // nothing was removed.
                    for (int a = 0; a < affectedGrid.Count;)
                    {
                        if (grid.GetGridDistance(affectedGrid[a]) == i)
                        {
                            _board.OnDespawnedAllGrid(affectedGrid[a], expData, false);
                            affectedGrid.RemoveAt(a);
                        }
                        else
                        {
                            a++;
                        }
                    }

                    yield return waitExplosionDelay;
                }

                explosionData.SetMatchIdleAnimation(false);
                expt.SetMatchIdleAnimation(false);
                yield return new WaitForSeconds(_specialSetting.rainbowAnimationEndDuration);
                
                // Both grids and both rainbow tiles are removed only after the end delay.
                grid.Despawn();
                swapPair.grid.Despawn();
                explosionData.Disappear();
                swapPair.Disappear();
            }
            else //normal explosive tile
            {
                // Gathers tiles that share the partner's tile data. The partner is inserted first
                // when absent, so it always gets a trail and is always detonated.
                List<Tile> tiles = _boardPool.GetAllTileWithTileData(swapPair.tileData, true);
                if (!tiles.Contains(swapPair)) tiles.Insert(0, swapPair);
                
                List<RainbowTrailEffect> lines = new List<RainbowTrailEffect>();

                int count = tiles.Count;

                var wait = new WaitForSeconds(_specialSetting.rainbowSummonLineDelay);
                for (int i = 0; i < count; i++)
                {
                    if (tiles[i] != null)
                    {
                        // Decorated tiles get no trail unless they are the partner.
                        if (!tiles[i].HasDecoration() || tiles[i].Equals(swapPair))
                        {
                            RainbowTrailEffect line = _container.InstantiatePrefab(rainbowTrailEffectPrefab)
                                .GetComponent<RainbowTrailEffect>();
                            line.hasChanged = false;
                            line.transform.SetParent(transform, true);
                            line.Summon(transform.position, tiles[i].transform.position);
                            lines.Add(line);
                            yield return wait;
                        }
                    }
                }

                // changedTile collects what will be detonated, in the order the trails finish. It
                // holds the partner and any unmatchable target as they are, plus every other
                // undecorated target once it has been turned into a copy of the partner's
                // explosive.
                List<Tile> changedTile = new List<Tile>();
                bool animationFinished = false;
                int lineCount = lines.Count;

                do
                {
                    animationFinished = true;
                    for (int b = 0; b < lineCount; b++)
                    {
                        if (lines[b].finishAnimating)
                        {
                            if (lines[b].hasChanged == false)
                            {
                                lines[b].hasChanged = true;

                                if (tiles[b] != null)
                                {
                                    if (tiles[b].Equals(swapPair) || !tiles[b].IsEntityMatchable())
                                    {
                                        changedTile.Add(tiles[b]);
                                        tiles[b].AnimateSelected(true);
                                    }
                                    else if(!tiles[b].HasDecoration())
                                    {
                                        // The plain tile is despawned and given a smart bomb for
                                        // the partner. TurnToNewExplosive then rebuilds it with
                                        // the partner's explosive data and tints it with the
                                        // partner's tile data. Stripe results also get a fresh
                                        // random direction.
                                        tiles[b].DespawnTileOnly();
                                        SmartBomb bomb = _smartBombController.GetSmartBomb(expt);
                                        bomb.SetChosenTile(tiles[b]);
                                        ExplosiveTile res = tiles[b].TurnToNewExplosive(expt.ExplosiveData, bomb);
                                        res.SetColorTile(expt.tileData);
                                        if (res is StripeExplosiveTile)
                                        {
                                            ((StripeExplosiveTile) res).ReRandomDirection();
                                        }

                                        res.AnimateSelected(true);
                                        res.SetToClownCreatedExplosive();
                                        res.FireBombSpawnedEvent();
                                        changedTile.Add(res);
                                    }
                                }
                            }
                        }
                        else
                        {
                            animationFinished = false;
                        }
                    }

                    yield return null;
                } while (!animationFinished);

                yield return new WaitForSeconds(_specialSetting.delayRainbowChangeToExplosive);

                lineCount = lines.Count;

                for (int i = 0; i < lines.Count; i++)
                {
                    Destroy(lines[i].gameObject);
                }

                var waitExplodeDelay = new WaitForSeconds(_specialSetting.delayRainbowExplosiveSequence);
                explosionData.SetMatchIdleAnimation(false);
                // Detonates the collected tiles one by one, delayRainbowExplosiveSequence apart,
                // skipping any whose isExploded is already set. These are despawned with null
                // explosion data rather than expData.
                for (int i = 0; i < changedTile.Count; i++)
                {
                    if (changedTile[i].isExploded) continue;
                    changedTile[i].AnimateSelected(false);
                    changedTile[i].Despawn(null, false, false);
                    yield return waitExplodeDelay;
                }

                yield return new WaitForSeconds(_specialSetting.rainbowAnimationEndDuration);
                explosionData.Disappear();
                grid.Despawn();
            }
        }
        else
        {
            // With a plain partner, every tile of the partner's kind is targeted, as in Exploding
            // but with the kind already known.
            List<Tile> tiles = _boardPool.GetAllTileWithTileData(swapPair.tileData, false);

            List<RainbowTrailEffect> lines = new List<RainbowTrailEffect>();

            int count = tiles.Count;

            var wait = new WaitForSeconds(_specialSetting.rainbowSummonLineDelay);
            for (int i = 0; i < count; i++)
            {
                if (tiles[i] != null)
                {
                    RainbowTrailEffect line = _container.InstantiatePrefab(rainbowTrailEffectPrefab)
                        .GetComponent<RainbowTrailEffect>();

                    line.transform.SetParent(transform, true);
                    line.Summon(transform.position, tiles[i].transform.position);
                    lines.Add(line);
                    yield return wait;
                }
            }
            
            bool animationFinished = false;
            int lineCount = lines.Count;

            do
            {
                animationFinished = true;
                for (int b = 0; b < lineCount; b++)
                {
                    if (lines[b].finishAnimating)
                    {
                        if (lines[b].hasChanged == false)
                        {
                            lines[b].hasChanged = true;
                            if (tiles[b] != null) tiles[b].AnimateSelected(true);
                        }
                    }else
                    {
                        animationFinished = false;
                    }
                }
                
                yield return null;
            } while (!animationFinished);

            yield return new WaitForSeconds(_specialSetting.rainbowNormalDelay);
            
            lineCount = lines.Count;

            for (int i = 0; i < lines.Count; i++)
            {
                Destroy(lines[i].gameObject);
            }
            
            // Tiles already chosen by pending smart bombs are removed from the targets, so this
            // blast leaves them alone. The pending bombs are then recreated through the solution
            // checker. The loop covers only the entries counted beforehand.
            int pendingBombCount = _solutionCheckerSystem.pendingSmartBombList.Count;
            if (pendingBombCount > 0)
            {
                for (int a = 0; a < pendingBombCount; a++)
                {
                    if (_solutionCheckerSystem.pendingSmartBombList[a].chosenTile != null && tiles.Contains(_solutionCheckerSystem.pendingSmartBombList[a].chosenTile))
                    {
                        tiles.Remove(_solutionCheckerSystem.pendingSmartBombList[a].chosenTile);
                    }
                }

                _solutionCheckerSystem.RecreatePendingSmartBomb();
            }

            explosionData.SetMatchIdleAnimation(false);
            count = tiles.Count;
            for (int i = 0; i < count; i++)
            {
                tiles[i].AnimateSelected(false);
                tiles[i].Despawn(expData, false, false);
            }
            
            yield return new WaitForSeconds(_specialSetting.rainbowAnimationEndDuration);
            
            explosionData.Disappear();
            grid.Despawn();
            // The rainbow sound plays on this path and in Exploding, but not in the two
            // explosive-partner branches.
            matchPoolAudioSystem.PlayExplosiveAudio(ExplosiveType.RAINBOW, false);
        }
        
        FinishExploding();
    }
}
