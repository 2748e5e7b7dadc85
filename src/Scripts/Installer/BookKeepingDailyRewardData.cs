// The daily login reward as last answered by the server (its JSON and parsed form), and whether the player may get it.
using Newtonsoft.Json;
using UniRx;
using Fentaza.Dreamscapes;
using Zenject;

public class BookKeepingDailyRewardData
{
    [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] private GameConfigGetter gameConfigGetter;

    public string currentJsonResult;
    public ReactiveProperty<DailyRewardResultData> dailyRewardResultData = new ReactiveProperty<DailyRewardResultData>();
    // A claimed reward the player has not been shown yet.
    public DailyRewardResultData unseenDailyRewardResultData;

    public bool IsLevelValidForDailyReward
    {
        get { return playerLevelProgressSystem.GetLevelValue() >= (int)gameConfigGetter.GameConfig_Misc_GetDailyRewardLevel().Value; }
    }

    public void SetDailyRewardDataFromJson(string json)
    {
        currentJsonResult = json;
        DailyRewardResultData result = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<DailyRewardResultData>(json);
        dailyRewardResultData.Value = result;
        unseenDailyRewardResultData = result != null && result.GetCurrentDayReward != null ? result : null;
    }
}
