/*
 * Fills in a goal's icon and text for a goal intro or summary. SetGoal shows a goal's target
 * count. SetGoalProgress shows either the target or, with showResult, the remaining amount or a
 * success icon. Both methods pick the icon the same way: the sprite map's override first, then the
 * goal's own icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GUIPanelGoalIntro : PrefabBasedMono
{
    [Inject]
    private GoalSpriteMapData goalSpriteMapData;

    Goal _goal;
    GoalProgress _goalProgress;

    public Image iconGoal;
    public Text textGoal;
    public Image iconSuccess;
    public Image iconFailed;

    public override void Reset()
    {

    }

    public void SetGoal(Goal goal)
    {
        _goal = goal;

        GoalObjectSpriteData gosd = goalSpriteMapData.GetGoalObjectData(goal.dataTarget);
        Sprite sprite = gosd.overideGoalIcon;

        if (sprite == null && _goal.goalIcon != null)
        {
            sprite = _goal.GoalIcon;
        }

        if (sprite != null)
        {
            iconGoal.sprite = sprite;
        }

        // The label may be left unassigned, in which case only the icon is updated.
        if (textGoal != null)
        {
            textGoal.enabled = true;
            textGoal.text = _goal.target.ToString();
        }
    }

    public void SetGoalProgress(GoalProgress goalProgress, bool showResult = false)
    {
        _goalProgress = goalProgress;

        GoalObjectSpriteData gosd = goalSpriteMapData.GetGoalObjectData(goalProgress.goal.dataTarget);
        Sprite sprite = gosd.overideGoalIcon;

        if (sprite == null && _goalProgress.GoalIcon != null)
        {
            sprite = _goalProgress.GoalIcon;
        }

        if (sprite != null)
        {
            iconGoal.sprite = sprite;
        }

        // With showResult, a completed goal hides the text and shows the success icon. Otherwise
        // the remaining amount is shown: target 30 with progress 12 shows 18. The failed icon is
        // hidden in every branch.
        if (showResult)
        {
            if (_goalProgress.IsCompleted)
            {
                textGoal.enabled = false;
                iconSuccess.enabled = true;
                iconFailed.enabled = false;
            }
            else
            {
                iconSuccess.enabled = false;
                iconFailed.enabled = false;
                textGoal.enabled = true;
                textGoal.text = (_goalProgress.Target - _goalProgress.progress).ToString();
            }
        }
        else
        {
            // Before results, the full target is shown rather than the remaining amount.
            iconSuccess.enabled = false;
            iconFailed.enabled = false;
            if (textGoal != null)
            {
                textGoal.enabled = true;
                textGoal.text = _goalProgress.Target.ToString();
            }
        }
    }
}
