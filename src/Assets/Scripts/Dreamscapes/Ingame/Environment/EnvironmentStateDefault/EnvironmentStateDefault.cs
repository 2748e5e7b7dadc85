/*
 * Runs the environment state for normal play. Entering it activates the quest, decorate-edit,
 * player-movement and interactable controllers, and leaving it deactivates all four. Dispose
 * deactivates the three controllers that came through the constructor.
 */
namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateDefault : EnvironmentState
    {
        private readonly EnvironmentQuestController questController;
        private readonly DecorateEditController decorateEditController;
        private readonly PlayerMovementController playerMovementController;
        /// <summary>
        /// Set by field injection after construction, so it can be used in Activate but not in the
        /// constructor.
        /// </summary>
        [Zenject.Inject] private InteractableController interactableController;

        public EnvironmentStateDefault(
            EnvironmentStateHandler stateHandler,
            EnvironmentQuestController questController, DecorateEditController decorateEditController,
            PlayerMovementController playerMovementController
        ) : base(stateHandler)
        {
            this.questController = questController;
            this.decorateEditController = decorateEditController;
            this.playerMovementController = playerMovementController;
        }

        /// <summary>
        /// Each controller is switched on here and switched off by Deactivate in the same order.
        /// </summary>
        public override void Activate()
        {
            this.questController.Activate();
            this.decorateEditController.Activate();
            this.playerMovementController.Activate();
            this.interactableController.Activate();
        }

        public override void Deactivate()
        {
            this.questController.Deactivate();
            this.decorateEditController.Deactivate();
            this.playerMovementController.Deactivate();
            this.interactableController.Deactivate();
        }

        /// <summary>
        /// Called on disposal; deactivates only the constructor-supplied controllers.
        /// </summary>
        public override void Dispose()
        {
            this.questController.Deactivate();
            this.decorateEditController.Deactivate();
            this.playerMovementController.Deactivate();
        }
    }
}
