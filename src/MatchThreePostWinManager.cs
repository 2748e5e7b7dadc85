// Leaves the level once its result has been shown, back to the scene it was started from (once).
using Zenject;

public class MatchThreePostWinManager
{
    [Inject] private QuitSystem _quitSystem;

    private bool leaving;

    // True when this call started the way back.
    public bool BackToEnvironmentAfterWin()
    {
        if (leaving)
            return false;
        leaving = true;
        _quitSystem.QuitFromMatchThree();
        return true;
    }
}
