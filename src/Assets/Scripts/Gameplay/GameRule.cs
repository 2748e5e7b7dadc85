/*
 * Abstract base for a level's limit rule, run by Zenject as both initializable and tickable. Each
 * subclass owns the remaining-limit value, fires the injected limit-changed signal when it
 * changes, and publishes itself through the static Instance.
 */
using UnityEngine;
using Zenject;

public abstract class GameRule : IInitializable, ITickable
{
    protected static GameRule _instance;
    [Inject]
    protected RuleLimitChanged _ruleLimitChanged;

    public float lastProgress = 0;

    public abstract float currentProgress { get; set; }

    public abstract string currentProgressString { get; }

    public abstract float limitUsed { get; set; }

    public abstract bool CheckLose();

    public abstract void Initialize();
    public abstract void Tick();

    protected abstract int bonusExplosiveCost { get; }
    public abstract int GetExplosiveBonus();

    public abstract void DecreaseProgressForBonusExplosive();

    public abstract string GetCurrentProgressString(float progress);

    public static GameRule Instance { get { return _instance; } }
}
