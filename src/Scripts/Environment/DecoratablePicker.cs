/*
 * Inspector helpers for a decoratable object: SetAsInteractable moves it onto the "Interactable"
 * layer, and the private checks named in the [Inspect] attributes test that layer and whether a
 * Collider2D is present.
 */
namespace Fentaza.Dreamscapes.Environment
{
    using AdvancedInspector;
    using HedgehogTeam.EasyTouch;
    using Vellaro.Extension;
    using UnityEngine;

    public class DecoratablePicker : MonoBehaviour, ILongTapStartHandler
    {
        [Inspect(nameof(IsNotInteractable))]
        public void SetAsInteractable()
        {
            this.gameObject.layer = LayerMask.NameToLayer("Interactable");
        }

        [Inspect(nameof(HasNoCollider))]
        public void AddCollider()
        {
        }

        public virtual void OnLongTapStart(Gesture gesture)
        {
        }

        /// <summary>
        /// NameToLayer returns -1 when no layer has that name, so this check then stays true.
        /// </summary>
        private bool IsNotInteractable()
        {
            return !this.gameObject.layer.Equals(LayerMask.NameToLayer("Interactable"));
        }

        private bool HasNoCollider()
        {
            return !this.gameObject.HasComponent<Collider2D>();
        }
    }
}
