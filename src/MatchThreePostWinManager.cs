// Leaves the level once its result has been shown: the first request goes back to the scene the level was
// started from (through QuitSystem); later requests are ignored.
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
