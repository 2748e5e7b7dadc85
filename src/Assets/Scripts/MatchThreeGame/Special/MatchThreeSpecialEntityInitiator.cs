/// <summary>
/// Runs Initialize on the chocolate controller and then on the hoppler controller each time this
/// system executes.
/// </summary>
public class MatchThreeSpecialEntityInitiator : BaseSystem
{
    [Zenject.Inject]
    private ChocolateTileController chocolateTileController;
    [Zenject.Inject]
    private HopplerController hopplerController;

    public MatchThreeSpecialEntityInitiator()
    {
    }

    protected override void ExecuteSystem()
    {
        chocolateTileController.Initialize();
        hopplerController.Initialize();
    }
}
