/*
 * Shows one level goal during play. SetGoalProgress stores the goal's progress, picks its icon,
 * and draws either the remaining count or a success icon. While enabled, it listens for goal
 * refresh signals. When a signal names this panel's goal target, it redraws and plays the "Nudge"
 * animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class GUIPanelGoal : PrefabBasedMono
{
    [Inject]
    private GoalSpriteMapData goalSpriteMapData;

    [Inject]
    private GoalRefreshSignal goalRefreshSignal;

    public Image imageGoal;
    public Text textProgress;
    public Image iconSuccess;
    public Image iconFailed;
    public Animator goalAnimator;
    public GoalProgress goalProgress { get; private set; }

    public override void Reset()
    {

    }

    private void OnEnable()
    {
        goalRefreshSignal.Listen(Receive);
    }

    private void OnDisable()
    {
        goalRefreshSignal.Unlisten(Receive);
    }

    public void SetGoalProgress(GoalProgress goalProg)
    {
        goalProgress = goalProg;

        // The sprite map's override icon wins, then the progress object's own icon. If both are
        // null, the image keeps its current sprite.
        GoalObjectSpriteData gosd = goalSpriteMapData.GetGoalObjectData(goalProg.goal.dataTarget);
        Sprite sprite = gosd.overideGoalIcon;

        if (sprite == null && goalProgress.GoalIcon != null)
        {
            sprite = goalProgress.GoalIcon;
        }

        if (sprite != null)
            imageGoal.sprite = sprite;

        RefreshUI();
    }

    private void RefreshUI()
    {
        if(goalProgress != null)
        {
            if (goalProgress.IsCompleted)
            {
                textProgress.enabled = false;
                iconSuccess.enabled = true;
                
            }
            else
            {
                iconSuccess.enabled = false;

                textProgress.enabled = true;
                // Shows what is left, formatted without decimals. Target 20 with progress 7
                // displays 13.
                textProgress.text = string.Format("{0:0}", goalProgress.Target - goalProgress.progress);
            }
        }
        
    }

    private void Receive(AbstractAssetData goalTarget)
    {
        // goalProgress is read here without a null check, so SetGoalProgress must have been called
        // first.
        if (goalProgress.goal.dataTarget.Equals(goalTarget))
        {
            RefreshUI();

            if(goalAnimator != null)
            {
                goalAnimator.SetTrigger("Nudge");
            }
        }
    }
}
