/*
 * Shows a move hint on a match-three board after the player has been idle. When the game enters
 * the choose state, it finds the best tile (select mechanic) or the best swap (swap mechanic). It
 * then waits solutionInterval seconds of choose-state time and places one or two particle objects
 * on the suggested tiles. Leaving the choose state or starting a reshuffle stops the wait and
 * hides the particles. Starting again always stops the previous coroutine first, so only one wait
 * runs.
 */
using UnityEngine;
using Zenject;
using System.Collections;

public class SolutionTracker : MonoBehaviour
{
    [Inject]
    private GameStateBeforeSignal _gameStateBeforeSignal;
    [Inject]
    private GameStateSignal _gameStateAftereSignal;
    [Inject]
    private MatchThreeSetting _matchThreeSetting;
    [Inject]
    private PlayerInputController _playerInputController;
    [Inject]
    private GameController _gameController;
    [Inject]
    private SolutionCheckerSystem _solutionCheckerSystem;
    [Inject]
    private Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;

    /// <summary>
    /// Seconds counted toward solutionInterval. It is reset at each tracking start and advances
    /// only after the tutorial ends and while the game is in the choose state.
    /// </summary>
    private float currentTimer = default;
    private Coroutine coroutineTracker;
    /// <summary>
    /// In select mode, a tile already found is reused by the next tracking run instead of being
    /// searched for again.
    /// </summary>
    private Tile _chosenTile;
    private SwapTilePair _chosenPair;
    public GameObject particleSuggester;
    public GameObject additionalParticleSuggester;
    /// <summary>
    /// Idle seconds before the hint appears.
    /// </summary>
    public float solutionInterval = 5;

    private void Start()
    {
        particleSuggester.SetActive(false);
        additionalParticleSuggester.SetActive(false);
        _gameStateBeforeSignal.Listen(OnGameStateBeforeChanged);
        _gameStateAftereSignal.Listen(OnGameStateAfterChanged);
    }

    private void OnDestroy()
    {
        _gameStateBeforeSignal.Unlisten(OnGameStateBeforeChanged);
        _gameStateAftereSignal.Unlisten(OnGameStateAfterChanged);
    }

    /// <summary>
    /// Any running wait is stopped first, so the timer restarts from zero instead of two waits
    /// overlapping.
    /// </summary>
    public void StartTracking()
    {
        if (coroutineTracker != null)
            StopCoroutine(coroutineTracker);

        coroutineTracker = StartCoroutine(DelayTrackSolution());
    }

    public void StopTracking()
    {
        if (coroutineTracker != null)
            StopCoroutine(coroutineTracker);

        particleSuggester.SetActive(false);
        additionalParticleSuggester.SetActive(false);
        coroutineTracker = null;
    }

    /// <summary>
    /// Stores the pair to hint; in swap mode DelayTrackSolution replaces it with a fresh search
    /// when tracking starts.
    /// </summary>
    public void SetChosenPair(SwapTilePair stp, bool forceTimer = false)
    {
        _chosenPair = stp;
    }

    /// <summary>
    /// Reacts to the before-change signal, so the hint is hidden as soon as the choose state starts
    /// to change.
    /// </summary>
    private void OnGameStateBeforeChanged(GameState oldGameState, GameState nextGameState)
    {
        if (oldGameState == GameState.ON_PLAYER_CHOOSE)
        {
            StopTracking();
        }
    }

    private void OnGameStateAfterChanged(GameState newGameState)
    {
        if (newGameState == GameState.ON_PLAYER_CHOOSE)
        {
            StartTracking();
        }
        else if(newGameState == GameState.ON_RESHUFFLE){
            StopTracking();
        }
    }

    /// <summary>
    /// Reports whether a solution exists. In select mode it also stores the tile found, for the
    /// next hint. A mechanic type other than select or swap returns false.
    /// </summary>
    public bool CheckSolvable()
    {
        bool hasAnySolution = false;
        if (_matchThreeSetting.mechanicType == MechanicType.SELECT)
        {
            _chosenTile = _solutionCheckerSystem.GetBestTile();
            hasAnySolution = _chosenTile != null;
        }
        else if (_matchThreeSetting.mechanicType == MechanicType.SWAP)
        {
            SwapTilePair stp = _solutionCheckerSystem.GetBestSwapTile(true);
            hasAnySolution = stp != null;
        }
        return hasAnySolution;
    }

    private IEnumerator DelayTrackSolution()
    {
        currentTimer = 0;
        bool hasSolution = false;
        // Hides any earlier hint before the new wait begins.
        particleSuggester.SetActive(false);
        additionalParticleSuggester.SetActive(false);
        if (_matchThreeSetting.mechanicType == MechanicType.SELECT)
        {
            if (_chosenTile == null)
            {
                _chosenTile = _solutionCheckerSystem.GetBestTile();
            }
            hasSolution = _chosenTile != null;
        }
        else if (_matchThreeSetting.mechanicType == MechanicType.SWAP)
        {
            _chosenPair = _solutionCheckerSystem.GetBestSwapTile(false);
            hasSolution = _chosenPair != null;
        }

        // With no solution, no hint is shown for this choose phase.
        if (!hasSolution)
        {
            Debug.Log("No Solution Bro!!!");
            yield break;
        }

        // Time outside the choose state does not count. With solutionInterval 5, two seconds of
        // choosing, then an animation, then three more seconds of choosing shows the hint.
        while (currentTimer < solutionInterval)
        {
            if (bookKeepingMatchThreeData.tutorialEnd)
            {
                //		Can tick only when is on ON_PLAYER_CHOOSE state
                if (_gameController.currentGameState.Equals(GameState.ON_PLAYER_CHOOSE))
                {
                    currentTimer += Time.deltaTime;
                }
            }
            yield return null;
        }

        if (_matchThreeSetting.mechanicType == MechanicType.SELECT)
        {
            particleSuggester.transform.position = _chosenTile.transform.position;
            particleSuggester.SetActive(true);
        }
        else if (_matchThreeSetting.mechanicType == MechanicType.SWAP)
        {
            // The chosen pair is replaced, one search per frame, until a valid pair is found or
            // the search returns none.
            while (_chosenPair != null && !_chosenPair.IsSwapValid)
            {
                Debug.LogError("Invalid Swap Found");
                _chosenPair = _solutionCheckerSystem.GetBestSwapTile(false);
                yield return null;
            }

            if (_chosenPair == null)
            {
                Debug.LogError("No Swap Found");
                yield break;
            }

            if (_chosenPair.tile1 != null && _chosenPair.tile2 != null)
            {
                // The hint is skipped only when both tiles are explosive.
                if (!_chosenPair.tile1.IsExplosive || !_chosenPair.tile2.IsExplosive)
                {
                    particleSuggester.transform.position = _chosenPair.tile1.transform.position;
                    particleSuggester.SetActive(true);

                    additionalParticleSuggester.transform.position = _chosenPair.tile2.transform.position;
                    additionalParticleSuggester.SetActive(true);
                }
            }
        }
        yield return null;
    }
}
