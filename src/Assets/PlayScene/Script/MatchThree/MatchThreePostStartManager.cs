// Runs the registered post-start steps in turn after ON_AFTER_START, then starts the board (ON_ANIMATION).
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;

public class MatchThreePostStartManager : IInitializable, IDisposable
{
    [Inject] private GameController _gameController;
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private CoroutineManager _coroutineManager;

    /// <summary>
    /// Kept in registration order, which is also the run order.
    /// </summary>
    private readonly List<MatchThreePostStartBaseSystem> systems = new List<MatchThreePostStartBaseSystem>();
    private bool started;

    public void Initialize()
    {
        _gameStateAfterSignal.Listen(HandleGameStateChanged);
    }

    public void Dispose()
    {
        _gameStateAfterSignal.Unlisten(HandleGameStateChanged);
    }

    public void Register(MatchThreePostStartBaseSystem system)
    {
        // Duplicate registrations are ignored, so a step runs at most once per pass.
        if (!systems.Contains(system))
            systems.Add(system);
    }

    public void Unregister(MatchThreePostStartBaseSystem system)
    {
        systems.Remove(system);
    }

    private void HandleGameStateChanged(GameState newGameState)
    {
        if (newGameState != GameState.ON_AFTER_START || started)
            return;
        // Later ON_AFTER_START states do not start the steps again.
        started = true;
        _coroutineManager.StartCoroutine(RunSystems());
    }

    private IEnumerator RunSystems()
    {
        // The loop runs on a copy, so Register or Unregister calls during the run do not change
        // this pass. A step removed mid-run still runs.
        var toRun = new List<MatchThreePostStartBaseSystem>(systems);
        for (int i = 0; i < toRun.Count; i++)
        {
            var system = toRun[i];
            system.StartAction();
            system.OnSystemStart();
            // Steps run one at a time. The next one starts only after this coroutine ends,
            // IsRunning is false and OnSystemFinished has run.
            yield return _coroutineManager.StartCoroutine(system.OnSystemRunning());
            while (system.IsRunning)
                yield return null;
            system.OnSystemFinished();
        }
        // Runs only after the last step finishes. With no registered steps, it runs as soon as the
        // coroutine first executes.
        _gameController.ChangeGameState(GameState.ON_ANIMATION);
    }
}
