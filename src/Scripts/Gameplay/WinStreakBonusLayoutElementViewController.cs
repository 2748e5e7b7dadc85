/*
 * Fills one win-streak bonus entry with the sprite for its reward type and an amount label.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class WinStreakBonusLayoutElementViewController : PrefabBasedMono
{
  [Inject] WinStreakAssetSetting winStreakAssetSetting;

  public UnityEngine.UI.Image imageReward;
  public UnityEngine.UI.Text textRewardAmount;

  public override void Reset()
  {
  }

  public void SetData(WinStreakRewardType rewardType, int amount)
  {
    if (imageReward != null)
    {
      imageReward.sprite = winStreakAssetSetting.GetWinStreakRewardTypeSprite(rewardType);
    }

    string textAmount = string.Empty;

    // Move rewards get a plus sign, so 3 shows as "+3"; other types show the bare number.
    if (rewardType == WinStreakRewardType.ADD_MOVE)
    {
      textAmount = "+" + amount;
    }
    else
    {
      textAmount = amount.ToString();
    }

    if (textRewardAmount != null)
    {
      textRewardAmount.text = textAmount;
      // Amounts of 0 or 1 hide the label and leave only the icon.
      textRewardAmount.enabled = amount > 1;
    }
  }
}
