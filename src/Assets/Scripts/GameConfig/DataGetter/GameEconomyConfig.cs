// The economy part of the app config in use; built-in defaults until GameConfigMutator loads a config.
using System.Collections.Generic;

public class GameEconomyConfig
{
    public AdsRow AdsCurrencyConstant = new AdsRow();
    public BoostersRow BoosterCurrencyConstant = new BoostersRow();
    public MiscRow MiscCurrencyConstant = new MiscRow();
    public GameplayRow GamePlayCurrencyConstant = new GameplayRow();
    public List<RewardedAdsRow> RewardedAdsCurrencyConstant = new List<RewardedAdsRow>();
    public RewardedAdsPlayOnRow RewardAdsPlayOnConstant = new RewardedAdsPlayOnRow();
    public RewardedAdsLoadoutRow RewardAdsLoadoutConstant = new RewardedAdsLoadoutRow();
    public RewardsRow RewardsConstant = new RewardsRow();
    public IAPRow iapConstant = new IAPRow();
    public PlayOnConfigData playOnConfigData = new PlayOnConfigData();
}
