// One reward of a server announcement (type and amount); the same shape as GenericReward.
using Fentaza.Dreamscapes;

[System.Serializable]
public class RewardModel : GenericReward
{
}
