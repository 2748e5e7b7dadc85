// One reward in a reward list (day complete, reward window, shop bundle): its icon and amount.
using UnityEngine;
using UnityEngine.UI;

public class DayCompleteRewardViewController : MonoBehaviour
{
    [SerializeField] private Image rewardImage;
    [SerializeField] private Text rewardAmountText;

    public void SetReward(IRewardViewData reward)
    {
        if (reward == null) return;
        if (rewardImage != null) rewardImage.sprite = reward.Sprite;
        if (rewardAmountText != null) rewardAmountText.text = "x" + reward.Amount;
    }
}
