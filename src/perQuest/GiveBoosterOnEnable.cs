/*
 * Grants one reward when the component starts. Coins or lives are set to, or increased by,
 * giftAmount through the player state mutator. Booster types are first unlocked, then set or
 * increased through the booster mutator with the system as source. Shovel-family boosters also ask
 * the optional game canvas to refresh its hammer toggle. The grant runs from Start, so it happens
 * once per component instance, not on each re-enable.
 */
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class GiveBoosterOnEnable : MonoBehaviour
{
    /// <summary>
    /// Optional injection, so the canvas may be null; every use below checks for it first.
    /// </summary>
    [InjectOptional]
    private CanvasGUIGame _canvasGame;
    [Inject]
    private PlayerStateDataMutator playerStateDataMutator;
    [Inject]
    private PlayerBoosterDataMutator playerBoosterDataMutator;    

    public GiftType giftType;
    public GiftMethod giftMethod;
    /// <summary>
    /// Used as the absolute value for SET and as the increment for ADD.
    /// </summary>
    public int giftAmount = 1;

    private void Start()
    {
        // A giftType without a case here grants nothing.
        switch (giftType)
        {
            case GiftType.COIN:
                // A giftMethod other than SET or ADD leaves coins unchanged.
                if (giftMethod == GiftMethod.SET) {
                    playerStateDataMutator.SetCoin(giftAmount);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerStateDataMutator.AddCoin(giftAmount);
                }
                break;
            case GiftType.LIFE:
                if (giftMethod == GiftMethod.SET) {
                    playerStateDataMutator.SetLife(giftAmount);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerStateDataMutator.AddLife(giftAmount);
                }
                break;

            case GiftType.BOOSTER_RAINBOW:
                // The unlock happens whatever giftMethod is, so even a method other than SET or
                // ADD still unlocks the booster without changing its amount.
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.RAINBOW, true);
                
                if (giftMethod == GiftMethod.SET) {
                    playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, giftAmount, PlayerBoosterSource.SYSTEM, true);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerBoosterDataMutator.AddBoosterAmount(BoosterType.RAINBOW, giftAmount, PlayerBoosterSource.SYSTEM);
                }
                break;

            case GiftType.BOOSTER_STRIPE_AREA:
                // Same unlock-then-amount pattern as the rainbow booster, applied to the
                // stripe-area booster.
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.STRIPE_AREA, true);

                if (giftMethod == GiftMethod.SET) {
                    playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, giftAmount, PlayerBoosterSource.SYSTEM, true);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerBoosterDataMutator.AddBoosterAmount(BoosterType.STRIPE_AREA, giftAmount, PlayerBoosterSource.SYSTEM);
                }
                break;

            case GiftType.BOOSTER_DOUBLE_FLYING:
                // Same unlock-then-amount pattern, applied to the double-flying booster.
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.DOUBLE_FLYING, true);

                if (giftMethod == GiftMethod.SET) {
                    playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, giftAmount, PlayerBoosterSource.SYSTEM, true);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerBoosterDataMutator.AddBoosterAmount(BoosterType.DOUBLE_FLYING, giftAmount, PlayerBoosterSource.SYSTEM);
                }
                break;

            case GiftType.BOOSTER_SHOVEL:
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL, true);
                // The refresh runs after the unlock but before the amount changes, so it reflects
                // the new unlock state.
                if (_canvasGame != null)
                    _canvasGame.RefreshToggleHammer();

                if (giftMethod == GiftMethod.SET) {
                    playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, giftAmount, PlayerBoosterSource.SYSTEM, true);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerBoosterDataMutator.AddBoosterAmount(BoosterType.SHOVEL, giftAmount, PlayerBoosterSource.SYSTEM);
                }
                break;

            case GiftType.BOOSTER_SHOVEL_STRIPE:
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_STRIPE, true);
                // Same shovel-family handling: unlock, refresh the hammer toggle if the canvas
                // exists, then set or add the amount.
                if (_canvasGame != null)
                    _canvasGame.RefreshToggleHammer();

                if (giftMethod == GiftMethod.SET) {
                    playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, giftAmount, PlayerBoosterSource.SYSTEM, true);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerBoosterDataMutator.AddBoosterAmount(BoosterType.SHOVEL_STRIPE, giftAmount, PlayerBoosterSource.SYSTEM);
                }
                break;

            case GiftType.BOOSTER_SHOVEL_AREA:
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_AREA, true);
                // The last shovel-family case, with the same order as the other two: unlock,
                // optional refresh, then the amount.
                if (_canvasGame != null)
                    _canvasGame.RefreshToggleHammer();

                // SET passes an extra true argument that ADD does not. The amount always uses the
                // system as its source.
                if (giftMethod == GiftMethod.SET) {
                    playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, giftAmount, PlayerBoosterSource.SYSTEM, true);
                } else if (giftMethod == GiftMethod.ADD) {
                    playerBoosterDataMutator.AddBoosterAmount(BoosterType.SHOVEL_AREA, giftAmount, PlayerBoosterSource.SYSTEM);
                }
                break;
        }
    }
}
