/*
 * Wraps a Goal with a mutable progress count; IsCompleted compares that count with the goal's
 * target.
 */
using UnityEngine;

public class GoalProgress
{
    public Goal goal { get; private set; }
    public int progress;

    public GoalProgress(Goal g)
    {
        this.goal = g;
    }

    public int Target { get { return goal.target; } }
    public bool IsCompleted { get { return progress >= goal.target; } }
    public Sprite GoalIcon { get { return goal.GoalIcon; } }

    public bool IsGoalObjectEqual(IGoalObject goalObj)
    {
        return goal.dataTarget.Equals(goalObj);
    }

    public void CheckGoalObject(IGoalObject goalObj)
    {
        if (IsGoalObjectEqual(goalObj))
        {
            AddProgress(1);
        }
    }

    /// <summary>
    /// Unlike AddProgress, this accepts any value below the target, negative ones included, and
    /// clamps only from above.
    /// </summary>
    public void SetProgress(int value)
    {
        progress = value;

        if (progress > goal.target)
        {
            progress = goal.target;
        }
    }

    /// <summary>
    /// Progress is ignored once the goal is complete and clamped when it reaches the target; with
    /// target 5 and progress 4, adding 3 leaves 5.
    /// </summary>
    public void AddProgress(int value)
    {
        if (!IsCompleted)
        {
            progress += value;

            if(IsCompleted)
            {
                progress = goal.target;
            }
        }
    }

    /// <summary>
    /// This changes the wrapped Goal object itself, so anything else holding that Goal sees the new
    /// target.
    /// </summary>
    public void AddTarget(int value)
    {
        goal.target += value;
    }

    public string GetGoalDescription()
    {
        return goal.GetGoalDescription();
    }
}
