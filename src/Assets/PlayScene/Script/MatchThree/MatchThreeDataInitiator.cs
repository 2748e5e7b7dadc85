// Resets the match-three book-keeping and tile counts for the level being entered and sets up its goal progress.
using Fentaza.Dreamscapes;
using Zenject;

public class MatchThreeDataInitiator : IInitializable
{
    [Inject] private BookKeepingMatchThreeData _bookKeepingMatchThreeData;
    [Inject] private BoardPool _boardPool;
    [Inject] private LevelData _levelData;

    public void Initialize()
    {
        _bookKeepingMatchThreeData.Reset();
        _bookKeepingMatchThreeData.ReInitGoal(_levelData);
        _boardPool.ResetTileCount();
    }
}
