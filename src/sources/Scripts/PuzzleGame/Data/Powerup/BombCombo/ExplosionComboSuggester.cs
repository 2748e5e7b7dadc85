/*
 * Shows a hint particle on an explosive tile while the game is in its ON_TURN state and this tile
 * and at least one orthogonal neighbour are both explosive and interactable. The check runs at
 * Start and again on each game-state signal, and any state other than ON_TURN hides the particle.
 */
using UnityEngine;
using Zenject;

public class ExplosionComboSuggester : MonoBehaviour
{
    /// <summary>
    /// Set only after Start subscribes, so OnDestroy unsubscribes only when a subscription was
    /// made.
    /// </summary>
    private bool init;
    [Inject]
    private GameStateSignal _gameStateAfterSignal;

    [Inject]
    private GameController _gameController;

    public ExplosiveTile explosiveTile;
    public GameObject particleSuggester;

    #region UNITY_METHODS

    void Start()
    {
        Init();

        if (_gameController.currentGameState == GameState.ON_TURN)
        {
            CheckSuggest();
        }

        init = true;
        // Listening starts only after the first check, so state changes are handled from this
        // point on.
        _gameStateAfterSignal.Listen(OnGameStateChanged);
    }

    void OnDestroy()
    {
        if (init)
        {
            _gameStateAfterSignal.Unlisten(OnGameStateChanged);
        }
    }

    #endregion

    private void OnGameStateChanged(GameState gameState)
    {
        if (gameState == GameState.ON_TURN)
        {
            CheckSuggest();
        }
        else
        {
            particleSuggester.SetActive(false);
        }
    }

    /// <summary>
    /// Public entry point that hides the particle first and then re-runs the check when the game is
    /// in ON_TURN, letting callers refresh the hint.
    /// </summary>
    public void Init()
    {
        particleSuggester.SetActive(false);

        if (_gameController.currentGameState == GameState.ON_TURN)
        {
            CheckSuggest();
        }
    }

    private void CheckSuggest()
    {
        // The || chain stops at the first matching direction, checking top, bottom, left and then
        // right.
        bool suggest = CheckNeighbourExplosive(NeighbourDirection.TOP) ||
                       CheckNeighbourExplosive(NeighbourDirection.BOTTOM) ||
                       CheckNeighbourExplosive(NeighbourDirection.LEFT) ||
                       CheckNeighbourExplosive(NeighbourDirection.RIGHT);

        particleSuggester.SetActive(suggest);
    }

    private bool CheckNeighbourExplosive(NeighbourDirection neighbourDir)
    {
        Tile theNeighbourTile = explosiveTile.GetNeighbourTile(neighbourDir, Tile.TileCompareOption.ALL);

        if (theNeighbourTile != null)
        {
            // Both this tile and the neighbour must be explosive and interactable before a combo
            // is hinted.
            if (theNeighbourTile.IsExplosive && theNeighbourTile.IsInteractable())
            {
                if (explosiveTile != null && explosiveTile.IsExplosive && explosiveTile.IsInteractable())
                {
                    return true;
                }
            }
        }

        return false;
    }
}
