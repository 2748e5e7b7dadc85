/*
 * Fills a checkpoint progress bar once, at Start, from the current periodic challenge. It passes
 * the player's level value for that challenge, the challenge's level reward data and the list of
 * rewards already claimed. This class never redraws the bar after Start.
 */
using Fentaza.Dreamscapes;
using Zenject;

public class ProgressEventUIViewController : PrefabBasedMono
{
    [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;
    [Inject] private PeriodicChallengeSystem periodicChallengeSystem;

    public GUIProgressBarWithCheckPoints progressBar;

    public override void Reset()
    {
        progressBar = transform.GetComponentByObjectID<GUIProgressBarWithCheckPoints>("ProgressUIEvent/ProgressBarCheckPoint/Progress", true);
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // The level value is reduced by one before being passed, so a value of 3 becomes 2. The
        // claimed rewards are converted to a list of strings.
        ProgressCheckPointViewData progressCheckPointViewData = new ProgressCheckPointViewData(playerLevelProgressSystem.GetLevelValue(periodicChallengeSystem.CurrentChallengeID) - 1,
                                                 periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData,
                                                 playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(periodicChallengeSystem.CurrentChallengeID).claimRewardList.ToStringList());
        progressBar.SetData(progressCheckPointViewData);
    }
}
