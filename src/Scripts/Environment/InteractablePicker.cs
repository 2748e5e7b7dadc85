/*
 * Tap target for map objects: EasyTouch simple-tap callbacks route to AnimateScale, which pulses
 * the DecorationTweener found in Awake, and an inspector action puts the object on the
 * "Interactable" layer.
 */
namespace Fentaza.Dreamscapes.Environment
{
    using AdvancedInspector;
    using HedgehogTeam.EasyTouch;
    using Vellaro.Extension;
    using UnityEngine;

    public class InteractablePicker : MonoBehaviour, ISimpleTapHandler, ILongTapStartHandler
    {
        private DecorationTweener decorationTweener;

        public virtual void OnSimpleTap(Gesture gesture)
        {
            this.AnimateScale();
        }

        public virtual void OnLongTapStart(Gesture gesture)
        {
        }

        [Inspect(nameof(IsNotInteractable))]
        public void SetAsInteractable()
        {
            this.gameObject.layer = LayerMask.NameToLayer("Interactable");
        }

        [Inspect(nameof(HasNoCollider))]
        public void UpdateCollider()
        {
        }

        public void AnimateScale()
        {
            if (this.decorationTweener != null)
            {
                this.decorationTweener.TweenScale();
            }
        }

        /// <summary>
        /// Subclasses overriding Awake must call base.Awake, or the tweener stays null and taps
        /// animate nothing.
        /// </summary>
        protected virtual void Awake()
        {
            // GetComponentInChildren also checks this object itself; if no tweener is found,
            // AnimateScale does nothing.
            this.decorationTweener = this.GetComponentInChildren<DecorationTweener>();
        }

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
