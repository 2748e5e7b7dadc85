/*
 * Picks and fires in-game boosters. SetActiveBooster looks the requested type up among the
 * injected boosters and announces the activation. UseActiveBooster marks boosters as not ready,
 * starts the booster on a tile and records one use. It also hooks a smash callback that hands the
 * tile to the player input controller and clears the active booster. boosterReady returns to true
 * when the game state changes to MOVE.
 */
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using UniRx;
using UnityEngine;
using Zenject;

public class InGameBoosterController : MonoBehaviour
{
    [Inject]
    private List<IInGameBooster> boosterList;

    [Inject]
    private GameStateSignal _gameStateAfterSignal;

    [Inject]
    private PlayerInputController _playerInputController;

    [Inject]
    private PlayerBoosterDataMutator playerBoosterDataMutator;

    [Inject]
    private InGameBoosterUsedSignal inGameBoosterUsed;

    [Inject]
    InGameBoosterActivatedSignal inGameBoosterActivatedSignal;

    public IInGameBooster activeBooster { get; private set; }

    public BoolReactiveProperty boosterReady { get; private set; }

    /// <summary>
    /// boosterReady is created here, so it stays null until Start has run.
    /// </summary>
    void Start()
    {
        boosterReady = new BoolReactiveProperty(true);

        _gameStateAfterSignal.Listen(OnGameStateChanged);
    }
    private void OnGameStateChanged(GameState newGameState)
    {
        if (newGameState == GameState.MOVE)
        {
            boosterReady.Value = true;
        }
    }

    public bool CanUseBooster(BoosterType booster)
    {
       return false;
    }

    public void SetActiveBooster(BoosterType booster)
    {
        // Takes the first booster whose Type matches. A null result is expected for NONE and is
        // logged for any other type.
        activeBooster = boosterList.FirstOrDefault(b => b.Type == booster);
        inGameBoosterActivatedSignal.Fire(booster);
        if (booster == BoosterType.NONE)
        {
            return;
        }
        if (activeBooster == null)
        {
            Debug.LogError("Error bosster of type " + booster + " is not found on the scene, please call a programmer");
        }
    }

    public void UseActiveBooster(Tile tile)
    {
        boosterReady.Value = false;
        activeBooster.Use(tile);

        // The callback reads activeBooster and then clears it; the two lines after this still see
        // the booster because only the callback clears it.
        activeBooster.OnAnimationSmash = new System.Action<bool>((animateAfterSmash) =>
        {
            _playerInputController.SmashTile(activeBooster.SmashedTile, animateAfterSmash);
            activeBooster = null;
        });

        playerBoosterDataMutator.UseBoosterAmount(activeBooster.Type, 1);
        inGameBoosterUsed.Fire(activeBooster.Type);
    }
}
