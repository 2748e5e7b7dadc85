/*
 * Moves the environment into decorate edit mode when the UI signals a change to the DecorateEdit
 * state. It listens only between Activate and Deactivate.
 */
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    public class DecorateEditController : IActivatable, IDeactivatable
    {
        [Inject] EnvironmentStateHandler stateHandler;
        [Inject] ChangeStateSignal uiChangeStateSignal;

        public void Activate()
        {
            uiChangeStateSignal.Listen(OnChangeStateSignal);
        }

        public void Deactivate()
        {
            uiChangeStateSignal.Unlisten(OnChangeStateSignal);
        }

        /// <summary>
        /// Only the DecorateEdit state causes a change. Every other state is ignored here.
        /// </summary>
        void OnChangeStateSignal(EnumButtonBehavior enumButtonBehaviour, EnumState enumState)
        {
            if (enumState != EnumState.DecorateEdit)
            {
                return;
            }

            stateHandler.ChangeState(EnvironmentStates.DecorateEditMode);
        }
    }
}
