/*
 * Runs the login step of initial loading: it logs in, asks whether the account needs cloud data
 * migration, then either saves login version data or migrates, and in both cases fetches friend
 * data, player social data and friend scores in that order. Start, progress, success, error and
 * end signals are fired along the way for listeners. CheckLogin must be the entry point, since it
 * creates the progress object that UpdateProgress later increments.
 */
using System;
using Fentaza.Auth;
using UniRx;
using Zenject;
using UnityEngine;
using Fentaza.Dreamscapes;
// using Fentaza.Dreamscapes.AdManagers;
using Fentaza.CloudSave;
using Facebook.Unity;
using Newtonsoft.Json;

public class CheckLoginSystem
{
    private ProgressNotifier progress;

    [Inject] private ICloudSaveService cloudSaveService;
    
    [Inject] private SocialService socialService;

    [Inject]
    private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Start_Signal configStream_Start_Signal;
    [Inject]
    private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Success_Signal configStream_Success_Signal;
    [Inject]
    private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Error_Signal configStream_Error_Signal;
    [Inject]
    private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Progress_Signal configStream_Progress_Signal;
    [Inject]
    private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_End_Signal configStream_End_Signal;

    [Inject]
    private AppEnvironmentData envData;

    public IObservable<Unit> CheckLogin()
    {
        configStream_Start_Signal.Fire();
        // The progress field is assigned before ClientStream runs because CheckLoginStatus calls
        // UpdateProgress at once, which reads this field.
        progress = new ProgressNotifier(2, 0, InitialLoadConstant.CheckLoginEnum.CHECK_LOGIN.ToString());

        return Observable.Create<Unit>(obs =>
        {
            var completeStream = ClientStream();

            // Finally runs whether the inner stream completes or fails, so the completed progress
            // and the end signal fire in both cases.
            completeStream.Finally(() =>
            {
                progress.Complete(LocalizationWrapper.GetSplashTranslation(InitialLoadConstant.CheckLoginEnum.CHECK_LOGIN_COMPLETE.ToString(), true));
                configStream_Progress_Signal.Fire(progress);
                configStream_End_Signal.Fire();

                obs.OnNext(Unit.Default);
                obs.OnCompleted();

            }).Subscribe((_) =>
            {
                // CheckLoginStatus emits a single Unit before completing, so on success this fires
                // once, before the Finally block.
                configStream_Success_Signal.Fire();

            }, ex =>
            {
                // Failures are both reported through the error signal and passed on to the
                // caller's subscriber.
                configStream_Error_Signal.Fire(new InitialLoadError(ex));
                obs.OnError(ex);
            });

            // Returning Disposable.Empty means disposing the caller's subscription does not stop
            // the inner login and fetch chain.
            return Disposable.Empty;
        });
    }

    IObservable<Unit> EditorStream()
    {
        var stream = CheckLoginStatus().Select(checkLoginData =>
        {
            return checkLoginData;
        });
        return stream;
    }

    IObservable<Unit> ClientStream()
    {
        var stream = CheckLoginStatus().Select(checkLoginData =>
        {
            return checkLoginData;
        });

        return stream;
    }

    IObservable<Unit> CheckLoginStatus()
    {
        UpdateProgress(InitialLoadConstant.CheckLoginEnum.CHECK_LOGIN.ToString());

        TTAuth.Instance.SetAppEnvData(envData);
        // The result selector drops the login response and passes on only the migration flag.
        var query = TTAuth.Instance.LoginStream()
            .SelectMany(loginRes =>
            {
                return cloudSaveService.IsAccountNeedingDataMigration();
            },
            (loginRes, isMigrating) =>
            {
                return isMigrating;
            });

        return Observable.Create<Unit>(obs =>
        {
            query.Subscribe(isMigrating =>
            {
                // When no migration is needed, login version data is saved; otherwise cloud data
                // is migrated. Each later fetch starts only after the step before it has emitted.
                var streams = !isMigrating ? cloudSaveService.SaveLoginVersionData()
                .SelectMany(saveLoginVersionRes =>
                {
                    return socialService.FetchFriendData();
                },
                (saveLoginVersionRes, fetchFriendsRes) =>
                {
                    // The anonymous objects only carry earlier results along the chain; nothing
                    // later reads them.
                    return new { saveLoginVersionRes, fetchFriendsRes };
                })
                .SelectMany(a =>
                {
                    return socialService.FetchPlayerSocialData();
                },
                (a, fetchSocialPlayerDataRes) =>
                {
                    return new { a, fetchSocialPlayerDataRes };
                })
                .SelectMany(a =>
                {
                    return socialService.FetchFriendScores();
                },
                (a, fetchScoresRes) =>
                {
                    // Only the friend scores result is passed on, and the subscriber below ignores
                    // its value.
                    return fetchScoresRes;
                })
                    :
                cloudSaveService.MigrateCloudData()
                .SelectMany(cloudSaveMigrationRes =>
                {
                    return socialService.FetchFriendData();
                },
                (cloudSaveMigrationRes, fetchFriendsRes) =>
                {
                    return new { cloudSaveMigrationRes, fetchFriendsRes };
                })
                .SelectMany(a =>
                {
                    return socialService.FetchPlayerSocialData();
                },
                (a, fetchSocialPlayerDataRes) =>
                {
                    return new { a, fetchSocialPlayerDataRes };
                })
                .SelectMany(a =>
                {
                    return socialService.FetchFriendScores();
                },
                (a, fetchScoresRes) =>
                {
                    return fetchScoresRes;
                });

                // The second progress increment and the single emission happen only after every
                // fetch has succeeded.
                streams.Subscribe(res =>
                {
                    Debug.Log("Successfully saved login version data on loading login");
                    UpdateProgress(InitialLoadConstant.CheckLoginEnum.CHECK_LOGIN_COMPLETE.ToString());
                    obs.OnNext(Unit.Default);
                    obs.OnCompleted();
                }, ex =>
                {
                    // Errors from the save, migration or fetch steps go to the caller without
                    // being logged here, unlike login errors below.
                    obs.OnError(ex);
                });
            }, ex =>
            {
                // Errors from login or the migration check are logged and then forwarded.
                Debug.LogException(ex);
                obs.OnError(ex);
            });

            return Disposable.Empty;
        });
    }

    private void UpdateProgress(string message)
    {
        message = LocalizationWrapper.GetSplashTranslation(message, false);

        // CheckLoginStatus calls this twice per run: once at the start and once after the last
        // fetch.
        progress.Increment(1, message);
        configStream_Progress_Signal.Fire(progress);
    }
}
