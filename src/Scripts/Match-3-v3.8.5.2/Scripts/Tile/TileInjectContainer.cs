/*
 * Holds the match-three settings, assets, signals, pools, board and spawner as public fields that
 * Zenject fills by field injection, so a tile can reach all of them through one object. The fields
 * stay null until the container has been injected.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using Zenject;

/// <summary>The match-three services every Tile needs, injected once and shared by all tiles.</summary>
public class TileInjectContainer
{
	[Inject] public MatchThreeSetting _matchThreeSetting;
	[Inject] public MatchThreeAssets _asset;
	[Inject] public GoalObjectSignal _tileDespawnedSignal;
	[Inject] public MatchThreeObjectDespawnedSignal matchThreeObjectDespawnedSignal;
	[Inject] public ExplosiveTileSpawnedSignal explosiveTileSpawnedSignal;
	[Inject] public TileDespawnedSignal globalTileDespawnedSignal;
	[Inject] public TileDecorationDespawnedSignal globalTileDecorationDespawnedSignal;
	[Inject] public TileGatherSignal tileGatherSignal;
	[Inject] public GoalObjectPool _goalObjectPool;
	[Inject] public MatchThreeBoard grids;
	[Inject] public BoardPool _boardPool;
	[Inject] public TileSpawnerSystem _tileSpawnerSystem;
}
