/*
 * Value type carrying a checkpoint's level, completion flag and rewards for display. Copying the
 * struct shares the same list instance.
 */
using System.Collections.Generic;

public struct CheckPointViewData
{
  public int level;
  public bool completed;
  public List<IRewardData> rewardDatas;

  public CheckPointViewData(int level, bool completed, List<IRewardData> rewardDataList)
  {
    this.level = level;
    this.completed = completed;
    rewardDatas = rewardDataList;
  }
}
