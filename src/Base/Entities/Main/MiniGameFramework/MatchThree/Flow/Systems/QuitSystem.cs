/*
 * Handles leaving a match-three game; ExecuteSystem does nothing, so all work starts from outside
 * calls. TryToQuit acts only while the game is neither won nor lost: if the player has moved, it
 * shows or hides the quit canvas, and otherwise it fires EndPlaySignal with QUIT_NO_MOVE and quits
 * at once. QuitFromMatchThree runs once, records the last game state, may show an ad after a win,
 * and then loads the origin scene through the loading screen. An expired periodic challenge sends
 * the player to a fixed scene instead. QuitSurrender forces a loss through LoseSystem.
 */
using Zenject;
using UnityEngine.UI;
using UnityEngine;
using System;
using Fentaza.Dreamscapes;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;
using Fentaza.Dreamscapes.UI;

public class QuitSystem : BaseSystem {
    [Inject]
    private ZenjectSceneLoader _sceneLoader;
    [Inject]
    private DiContainer _container;
    [Inject]
    private GameController _gameController;
    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;
    [Inject]
    private BookKeepingLoadData bookKeepingLoadData;
    [Inject]
    private BookKeepingUiData bookKeepingUiData;
    [Inject]
    private LoseSystem _loseSystem;
    [InjectOptional]
    private AdsGameplaySystem adsGameplaySystem;
    [Inject]
    private Fentaza.Dreamscapes.MatchThreeSignal.EndPlaySignal endPlaySignal;
    [Inject]
    private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

    /// <summary>
    /// When true, TryToQuit hides the quit canvas instead of showing it.
    /// </summary>
    bool triggered;
    /// <summary>
    /// Set on the first QuitFromMatchThree call so that later calls do nothing and the scene is not
    /// loaded twice.
    /// </summary>
    bool quitting;

    public bool quitSurrendered;

    public QuitSystem() {
    }

    /// <summary>
    /// Resolved from the container on every read; assignments are ignored.
    /// </summary>
    private CanvasGUIQuitMatchThree _canvasQuitGame {
        get {
            return _container.Resolve<CanvasGUIQuitMatchThree>();
        }

        set {
        }
    }

    protected override void ExecuteSystem() {
    }

    public void TryToQuit() {
        var isNotWinOrLose = !bookKeepingMatchThreeData.Win && _gameController.currentGameState != GameState.ON_LOSE;

        if(isNotWinOrLose) {
            // Once the player has moved, quitting needs a confirmation; before the first move it
            // happens at once with no prompt.
            if(bookKeepingMatchThreeData.playerAlreadyMove) {
                if(_canvasQuitGame != null) {
                    if(!triggered) {
                        _canvasQuitGame.SetCanvasActive(true);
                    }else {
                        _canvasQuitGame.SetCanvasActive(false);
                    }
                }
            }else {
                endPlaySignal.Fire(MatchThreeSignal.EndPlaySignal.EndPlaySource.QUIT_NO_MOVE);
                QuitFromMatchThree();
            }
        }
    }

    public void QuitFromMatchThree() {
        if(!quitting) {
            bookKeepingUiData.IsBackButtonEnabled = true;
            bookKeepingLoadData.lastGameState = _gameController.currentGameState;

            quitting = true;
            // The ad is tried only when the optional ads system exists, the game was won and the
            // rewarded play-on ad was not used; its callback clears that flag and leaves.
            if(adsGameplaySystem != null && bookKeepingLoadData.lastGameState == GameState.ON_WIN && bookKeepingMatchThreeData.isUsingPlayOnRewardedAds == false) {
                bool isTryToShowAds = adsGameplaySystem.TryToShowAdsInGameplay(() => {
                    bookKeepingMatchThreeData.isUsingPlayOnRewardedAds = false;
                    BackToPreviousScene();
                });

                // If no ad was attempted, leave now; otherwise leaving waits for the ad callback.
                if(isTryToShowAds == false) {
                    BackToPreviousScene();
                }
            } else {
                BackToPreviousScene();
            }
        }
    }

    private void BackToPreviousScene() {
        string targetScene = bookKeepingMatchThreeLoadData.originScene;
        // When the current state id names a periodic challenge whose date is no longer valid, the
        // current challenge data is copied to the expiry slot and the target scene changes.
        if (!string.IsNullOrEmpty(bookKeepingMatchThreeLoadData.currentStateId) && periodicChallengeSystem.periodicChallengeData.ContainsKey(bookKeepingMatchThreeLoadData.currentStateId)) {
            var periodicData = periodicChallengeSystem.periodicChallengeData[bookKeepingMatchThreeLoadData.currentStateId];
            if (periodicData.IsDateValid() == false) {
                periodicChallengeSystem.expiryPeriodicChallengeData.Value = periodicChallengeSystem.currentPeriodicChallengeData.Value;
                targetScene = "04-Environment";
            }
        }

        SceneLoaderWrapper.LoadLoadingScreenToScene(targetScene, _sceneLoader);
    }

    public void QuitSurrender() {
        // Both flags are set before LoseSystem runs, so they are already in place during the lose
        // handling.
        quitSurrendered = true;
        bookKeepingMatchThreeData.forceLose = true;

        _loseSystem.Execute();
    }
}
