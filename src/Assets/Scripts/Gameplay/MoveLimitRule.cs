/*
 * Move-count limit rule. Initialize makes it the shared instance, loads the level's limit and
 * subscribes to player moves. Each move that uses a turn takes one from the remaining count and
 * adds one to the used count. The player has lost once the remaining count reaches zero.
 */
using UnityEngine;
using Zenject;

public class MoveLimitRule : GameRule
{
    [Inject]
    private Fentaza.Dreamscapes.LevelData _levelData;
    [Inject]
    private GameController _gameController;
    [Inject]
    private PlayerMoveSignal _playerMoveSignal;

    private float _moveLimit;
    public float moveUsed = 0;

    public override float limitUsed
    {
        get
        {
            return moveUsed;
        }
        set
        {
            moveUsed = value;
        }
    }

    public override float currentProgress
    {
        get
        {
            return _moveLimit;
        }
        set
        {
            // The old value is kept so listeners receive both the new and the previous count, e.g.
            // Fire(4, 5) after a move from 5.
            float tempMoveLimit = _moveLimit;
            _moveLimit = value;
            _ruleLimitChanged.Fire(_moveLimit, tempMoveLimit);
        }
    }

    public override string currentProgressString
    {
        get
        {
            return GetCurrentProgressString(_moveLimit);
        }
    }

    public override void Initialize()
    {
        _instance = this;
        currentProgress = _levelData.RuleLimit;
        _playerMoveSignal.Listen(OnPlayerMove);
    }

    public override void Tick()
    {
    }

    public override bool CheckLose()
    {
        return currentProgress <= 0;
    }

    private void OnPlayerMove(bool useTurn)
    {
        // A move that does not use a turn changes nothing, and neither does a move made after the
        // count has already reached zero.
        if (currentProgress > 0 && useTurn)
        {
            currentProgress--;
            limitUsed++;
        }
    }

    protected override int bonusExplosiveCost => 1;

    public override int GetExplosiveBonus()
    {
        // With a cost of 1, each remaining move yields one bonus explosive; 7 moves left give 7.
        return (int)currentProgress / bonusExplosiveCost;
    }

    public override void DecreaseProgressForBonusExplosive()
    {
        currentProgress -= bonusExplosiveCost;
        if (currentProgress < bonusExplosiveCost)
        {
            currentProgress = 0;
        }
    }

    public override string GetCurrentProgressString(float progress)
    {
        return progress.ToString();
    }
}
