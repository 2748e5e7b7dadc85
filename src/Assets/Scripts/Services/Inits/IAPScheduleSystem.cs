/*
 * Registers IAPScheduleSystem with Zenject and exposes LoadLocalIAPSchedule as one step of the
 * initial loading sequence. The step builds a four-part progress notifier and increments it once.
 * It then runs InitLevelBasedIAPSchedule, which emits one Unit right away, and completes the
 * notifier when that sequence ends. Callers receive one Unit and then completion; errors from the
 * inner sequence go to the error callback. The injected player and bookkeeping data and the
 * schedule name constant are not read by any shown method.
 */
using System;
using Zenject;
using UniRx;
using UnityEngine;
using Fentaza.Dreamscapes;
public class IAPScheduleInstaller : Installer<IAPScheduleInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<IAPScheduleSystem>().AsSingle();
    }
}

public class IAPScheduleSystem : IInitializable
{
    [Inject] private PlayerStateData playerStateData;
    [Inject] private PlayerIAPData playerIAPData;
    [Inject] private PlayerIAPDataMutator playerIAPDataMutator;

    [Inject] private BookKeepingLoadData bookKeepingLoadData;
    
    private ProgressNotifier progress;

    private const string overrideIAPLevelSchedule = "IAPLevelScheduleB";

    public void Initialize()
    {
    
    }


    #region Local IAP Schedule & Local Offer

    public IObservable<Unit> LoadLocalIAPSchedule()
    {
        // A fresh notifier is created on each call, so a repeated load starts counting from zero
        // again.
        progress = new ProgressNotifier(4, 0, InitialLoadConstant.IAPLocalScheduleLoadProgressEnum.INIT_LOCAL_IAP_SCHEDULE.ToString());
        UpdateProgress(InitialLoadConstant.IAPLocalScheduleLoadProgressEnum.INIT_LOCAL_IAP_SCHEDULE.ToString());

        return Observable.Create<Unit>(obs =>
        {
            var sequence = InitLevelBasedIAPSchedule();

            // Finally runs after the inner sequence ends, so the progress is completed and the
            // caller notified only once the schedule work has finished.
            sequence.Finally(() =>
            {
                progress.Complete(LocalizationWrapper.GetSplashTranslation(InitialLoadConstant.IAPLocalScheduleLoadProgressEnum.INIT_LOCAL_IAP_SCHEDULE_COMPLETED.ToString(), true));

                obs.OnNext(Unit.Default);
                obs.OnCompleted();
            }).Subscribe(_ => {}, ex => obs.OnError(ex));
            // Returning Disposable.Empty means unsubscribing does not cancel the inner
            // subscription.
            return Disposable.Empty;
        });
    }
    private IObservable<Unit> InitLevelBasedIAPSchedule()
    {
        return Observable.ReturnUnit();
    }

    #endregion

    /// <summary>
    /// Translates the key into splash text before adding one step to the shared notifier, so it
    /// needs progress to be set first.
    /// </summary>
    private void UpdateProgress(string message)
    {
        message = LocalizationWrapper.GetSplashTranslation(message, false);
        progress.Increment(1, message);
    }

    
}
