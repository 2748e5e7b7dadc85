// A step that runs once the goals have been shown (ON_AFTER_START), before the first turn: started, run as a
// coroutine until it calls StopAction, then finished. It registers itself with the MatchThreePostStartManager.
using System;
using System.Collections;
using Zenject;

public abstract class MatchThreePostStartBaseSystem : IInitializable, IDisposable
{
    [Inject] private MatchThreePostStartManager _postStartManager;

    public bool IsRunning { get; private set; }

    public virtual void Initialize()
    {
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

    public abstract IEnumerator OnSystemRunning();

    public abstract void OnSystemFinished();
}
