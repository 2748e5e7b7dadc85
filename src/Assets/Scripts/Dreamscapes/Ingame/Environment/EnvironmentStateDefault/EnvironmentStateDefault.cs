namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateDefault : EnvironmentState
    {
        private readonly EnvironmentQuestController questController;
        private readonly DecorateEditController decorateEditController;
        private readonly PlayerMovementController playerMovementController;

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

        public override void Activate()
        {
            this.questController.Activate();
            this.decorateEditController.Activate();
            this.playerMovementController.Activate();
        }

        public override void Deactivate()
        {
            this.questController.Deactivate();
            this.decorateEditController.Deactivate();
            this.playerMovementController.Deactivate();
        }

        public override void Dispose()
        {
            this.questController.Deactivate();
            this.decorateEditController.Deactivate();
            this.playerMovementController.Deactivate();
        }
    }
}
