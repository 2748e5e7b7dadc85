// Prepares the match-three book-keeping for the level being entered: clears the previous play's counters and
// tile counts and sets up the goal progress from the level's goals.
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
