// Base of a post-start step (run by MatchThreePostStartManager after ON_AFTER_START): start, coroutine until StopAction, finish.
using System;
using System.Collections;
using Zenject;

public abstract class MatchThreePostStartBaseSystem : IInitializable, IDisposable
{
    [Inject] private MatchThreePostStartManager _postStartManager;

    /// <summary>
    /// StartAction sets this before the step runs and StopAction clears it. The manager waits while
    /// it is true, so a step that never calls StopAction keeps the board from starting.
    /// </summary>
    public bool IsRunning { get; private set; }

    public virtual void Initialize()
    {
        // Registration happens here, so the order of registration is the order the steps run.
        _postStartManager.Register(this);
    }

    public virtual void Dispose()
    {
        _postStartManager.Unregister(this);
    }

    public void StartAction()
    {
        IsRunning = true;
    }

    public void StopAction()
    {
        IsRunning = false;
    }

    public abstract void OnSystemStart();

    /// <summary>
    /// The manager waits for this coroutine to end, then still waits for IsRunning to turn false.
    /// </summary>
    public abstract IEnumerator OnSystemRunning();

    public abstract void OnSystemFinished();
}
