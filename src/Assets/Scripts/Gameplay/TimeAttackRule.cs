/*
 * Countdown-timer rule. The remaining seconds start from the level's limit and are reduced by
 * frame time while the game is in the choose or animation state, but only after the player's first
 * move. Each change fires the limit-changed signal with the new and old values, and elapsed time
 * is added up alongside. When time is gone, the loss is executed only in the choose state, so a
 * timeout during an animation waits for that state.
 */
using UnityEngine;
using Zenject;

public class TimeAttackRule : GameRule
{
    [InjectOptional]
    private Fentaza.Dreamscapes.LevelData _levelData;
    [Inject]
    private IGameController _gameController;
    [Inject]
    private LoseSystem _loseSystem;
    [Inject]
    private Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;

    private float _currentTime;
    public float timeElapsed = 0;
    public override float currentProgress
    {
        get { return _currentTime; }
        set
        {
            float tempCurrentTime = _currentTime;
            _currentTime = value;
            // Listeners receive the new and the previous time, e.g. Fire(59.98, 60) after one
            // frame.
            _ruleLimitChanged.Fire(_currentTime, tempCurrentTime);
        }
    }

    public override string currentProgressString
    {
        get
        {
            return GetCurrentProgressString(_currentTime);
        }
    }

    public override float limitUsed
    {
        get
        {
            return timeElapsed;
        }
        set
        {
            timeElapsed = value;
        }
    }

    public override void Initialize()
    {
        _instance = this;
        currentProgress = _levelData.RuleLimit;
    }

    public override void Tick()
    {
        //		Set this condition so that none of this is executed yet
        if (bookKeepingMatchThreeData.playerAlreadyMove)
        {
            //	Only allowed to tick if on ON_PLAYER_CHOOSE state or onAnimation
            if (_gameController.currentGameState == GameState.ON_PLAYER_CHOOSE || _gameController.currentGameState == GameState.ON_ANIMATION)
            {
                if (currentProgress > 0)
                {
                    float deltaTime = Time.deltaTime;
                    // The last frame can take the time below zero, e.g. 0.01 left minus a 0.016
                    // frame gives -0.006; CheckLose's <= 0 test covers this.
                    currentProgress -= deltaTime;
                    limitUsed += deltaTime;
                }
                else
                {
                    if (_gameController.currentGameState == GameState.ON_PLAYER_CHOOSE)
                    {
                        _loseSystem.Execute();
                    }
                }
            }
        }
    }

    public override bool CheckLose()
    {
        return currentProgress <= 0;
    }

    protected override int bonusExplosiveCost => 5;

    public override int GetExplosiveBonus()
    {
        // Every five seconds buys one bonus explosive, rounded down: 23.4 seconds give 4.
        return Mathf.FloorToInt(currentProgress / bonusExplosiveCost);
    }

    public override void DecreaseProgressForBonusExplosive()
    {
        currentProgress -= bonusExplosiveCost;
        // A leftover below one cost is dropped to zero: 7 seconds minus 5 leaves 2, which becomes
        // 0.
        if (currentProgress < bonusExplosiveCost)
        {
            currentProgress = 0;
        }
    }

    public override string GetCurrentProgressString(float progress)
    {
        // Formats the time as whole minutes and two-digit seconds, truncating, so 125.7 gives
        // "2:05".
        return string.Format("{0:0}:{1:00}", (int)(progress / 60), (int)(progress % 60));
    }
}
