// The match-three services every GridTile needs, injected once and shared by all grids.
using Fentaza.Dreamscapes;
using Zenject;

public class GridInjectContainer
{
    [Inject] public BoardPool _boardPool;
    [Inject] public MatchThreeBoard grids;
    [Inject] public MatchThreeSetting _matchThreeSetting;
    [Inject] public MatchThreeAssets _matchThreeAsset;
    [Inject] public GridSignal _gridDespawnedSignal;
    [Inject] public GameStateBeforeSignal _gameStateBeforeSignal;
    [Inject] public GameStateSignal _gameStateAfterSignal;
    [Inject] public BookKeepingMatchThreeData _bookKeepingMatchThreeData;
}
