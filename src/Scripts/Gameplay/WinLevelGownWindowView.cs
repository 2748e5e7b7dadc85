/*
 * Shows a win-level reward track made of a progress slider and one checkpoint per reward tier,
 * plus small markers for the win counts in between. It also holds a gift toggle group, a countdown
 * timer, and gown objects revealed as checkpoints are won. RefreshData starts the timer, sets the
 * slider maximum to the top win level, and builds or updates the checkpoints. SetProgress then
 * moves the slider and marks checkpoints complete. Checkpoints are created only on the first
 * refresh, and later calls reuse them by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Zenject;
using UnityEngine.UI;
using UnityEngine;
using static Fentaza.Dreamscapes.RewardSpriteData;

public class WinLevelGownWindowView : PrefabBasedMono
{
  [Inject] DiContainer _container;
  [Inject] RewardSpriteData _rewardSpriteData;

  protected List<GUIRewardedCheckPointProgress> checkpointList;

  public ToggleGroup toggleGroupGift;
  public AnimatorOnOff[] gownLevelObjects;
  public UITimer timer;

  [Header("Progress Bar")]
  public Slider progressSlider;
  public GameObject checkPointPrefab;
  public GameObject checkPointSmallPrefab;
  public Transform checkPointContainer;

  public override void Reset()
  {
    
  }

  private void Awake()
  {
    // Until RefreshGiftObjects fills this list, RefreshCompleted loops over nothing.
    checkpointList = new List<GUIRewardedCheckPointProgress>();
  }

  public void SetProgress(float progress)
  {
    progressSlider.value = progress;
    RefreshCompleted(progress);
  }

  public void SetMaxProgress(float maxProgress)
  {
    progressSlider.maxValue = maxProgress;
  }

  public void RefreshGiftObjects(int currWinCount, List<WinLevelRewardData> rewardDataList)
  {
    // A missing prefab, container or reward list leaves existing checkpoints untouched.
    if (checkPointPrefab == null)
    {
      return;
    }

    if (checkPointContainer == null)
    {
      return;
    }

    if (rewardDataList == null)
    {
      return;
    }

    int count = rewardDataList.Count;

    if (checkpointList.Count == 0)
    {
      List<int> checkpoints = new List<int>();
      int maxWinLevelCount = 0;

      for (int i = 0; i < count; i++)
      {
        GameObject checkpointGo = _container.InstantiatePrefab(checkPointPrefab, checkPointContainer);
        GUIRewardedCheckPointProgress checkpoint = checkpointGo.GetComponent<GUIRewardedCheckPointProgress>();

        checkpointList.Add(checkpoint);
        checkpoints.Add(rewardDataList[i].winLevelCount);

        if (maxWinLevelCount < rewardDataList[i].winLevelCount)
        {
          maxWinLevelCount = rewardDataList[i].winLevelCount;
        }
      }

      if (checkPointSmallPrefab != null)
      {
        // Reward counts 3, 5 and 10 produce small markers at 1, 2, 4, 6, 7, 8 and 9, each placed
        // out of 10. Small markers are not in checkpointList, so RefreshCompleted never updates
        // them.
        for (int j = 1; j <= maxWinLevelCount; j++)
        {
          if(!checkpoints.Contains(j))
          {
            GameObject smallCheckpointGo = _container.InstantiatePrefab(checkPointSmallPrefab, checkPointContainer);
            GUIRewardedCheckPointProgress smallCheckpoint = smallCheckpointGo.GetComponent<GUIRewardedCheckPointProgress>();
            smallCheckpoint.SetProgress(j, maxWinLevelCount);
          }
        }
      }
    }

    for (int i = 0; i < count; i++)
    {
      // Big checkpoints are scaled against the last entry's count, while small markers use the
      // largest count; with 3, 5, 10 both are 10.
      checkpointList[i].SetProgress(rewardDataList[i].winLevelCount, rewardDataList.Last().winLevelCount);
      checkpointList[i].SetVariant(i);
      checkpointList[i].SetToggleGroupInfo(toggleGroupGift);
      // Rewards are cast to IRewardData so they can be converted into sprite view data.
      checkpointList[i].SetRewardData(_rewardSpriteData.ConvertRewardsToRewardViewDatas(rewardDataList[i].rewards.Cast<IRewardData>().ToList()));
    }
  }

  public void RefreshCompleted(float currProgress)
  {
    int count = checkpointList.Count;

    for (int i = 0; i < count; i++)
    {
      checkpointList[i].SetCompleteByValue(currProgress);
    }
  }

  public void RefreshData(int currWinCount, WinLevelRewardActionData winLevelActionData)
  {
    // Allows the gift toggles to have no selection.
    toggleGroupGift.allowSwitchOff = true;

    if (winLevelActionData != null)
    {
      timer.StartTimer(winLevelActionData.expiryDate);

      SetMaxProgress(winLevelActionData.TopWinLevel);

      RefreshGiftObjects(currWinCount, winLevelActionData.winCountRewardData);
    }
  }

  public void RefreshGown(int checkPointWonCount)
  {
    int length = gownLevelObjects.Length;
    for (int i = 0; i < length; i++)
    {
      // A won count of 2 shows gown objects 0 and 1 and hides the rest.
      bool shouldPlay = i < checkPointWonCount;

      gownLevelObjects[i].gameObject.SetActive(shouldPlay);
    }
  }

  public void AnimateGownBasedOnWinCount(int index)
  {
    // Negative and out-of-range indices are both ignored.
    if (index < 0)
    {
      return;
    }

    if (index < gownLevelObjects.Length)
    {
      gownLevelObjects[index].Animate(true);
    }
  }
}
