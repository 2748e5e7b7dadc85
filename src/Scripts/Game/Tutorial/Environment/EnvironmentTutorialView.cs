/*
 * Tutorial overlay with three layers, Scaled, Constant and World, each holding a mask container, a
 * graphics container and a black mask object. SetView empties every container, instantiates
 * whichever prefabs the step data supplies through the Zenject container, parents them to the
 * matching container and toggles each black mask from the step's flags. Hide also empties the
 * containers before it deactivates the overlay.
 */
using Vellaro;
using Vellaro.Extensions;
using AdvancedInspector;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.Tutorial;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Tutorial
{
    public class EnvironmentTutorialView : MonoBehaviour
    {
        [SerializeField, Group("Scaled")]
        private Transform containerTransparentMaskScaled;

        [SerializeField, Group("Scaled")]
        private Transform containerAdditionalGraphicsScaled;

        [SerializeField, Group("Scaled")]
        private GameObject blackMaskScaled;

        [SerializeField, Group("Constant")]
        private Transform containerTransparentMaskConstant;

        [SerializeField, Group("Constant")]
        private Transform containerAdditionalGraphicConstant;

        [SerializeField, Group("Constant")]
        private GameObject blackMaskConstant;

        [SerializeField, Group("World")]
        private Transform containerTransparentMaskWorld;

        [SerializeField, Group("World")]
        private Transform containerAdditonalGraphicWorld;

        [SerializeField, Group("World")]
        private GameObject blackMaskWorld;

        /// <summary>
        /// Instantiating through DiContainer lets the spawned prefabs receive injection.
        /// </summary>
        [Inject]
        private DiContainer _container;


        public void SetView(TutorialData data)
        {
            // Clearing first means a step never shows prefabs left from the previous one; a null
            // prefab leaves its container empty.
            ClearChildren();

            if (data.additionalMaskPrefabScaled != null)
            {
                var go = _container.InstantiatePrefab(data.additionalMaskPrefabScaled);
                go.transform.SetParent(containerTransparentMaskScaled, false);
            }

            if (data.additionalGraphicPrefabScaled != null)
            {
                var go = _container.InstantiatePrefab(data.additionalGraphicPrefabScaled);
                go.transform.SetParent(containerAdditionalGraphicsScaled, false);
            }

            if (data.additionalMaskPrefabConstant != null)
            {
                var go = _container.InstantiatePrefab(data.additionalMaskPrefabConstant);
                go.transform.SetParent(containerTransparentMaskConstant, false);
            }

            if (data.additionalGraphicPrefabConstant != null)
            {
                var go = _container.InstantiatePrefab(data.additionalGraphicPrefabConstant);
                go.transform.SetParent(containerAdditionalGraphicConstant, false);
            }

            if (data.additionalGraphicPrefabWorld != null)
            {
                var go = _container.InstantiatePrefab(data.additionalGraphicPrefabWorld);
                // Unlike the other five, this call keeps the default worldPositionStays, so the
                // graphic keeps its world position rather than its prefab-local one.
                go.transform.SetParent(containerAdditonalGraphicWorld);
            }

            if (data.additionalMaskPrefabWorld != null)
            {
                var go = _container.InstantiatePrefab(data.additionalMaskPrefabWorld);
                go.transform.SetParent(containerTransparentMaskWorld, false);
            }


            // Masks are set on every call, so a step with a flag off hides a mask that the
            // previous step showed.
            blackMaskScaled.SetActive(data.showBlackMaskScaled);
            blackMaskConstant.SetActive(data.showBlackMaskConstant);
            blackMaskWorld.SetActive(data.showBlackMaskWorld);
        }

        /// <summary>
        /// Black masks are not touched here; only the six prefab containers are emptied.
        /// </summary>
        public void ClearChildren()
        {
            containerTransparentMaskScaled.DestroyChildren();
            containerAdditionalGraphicsScaled.DestroyChildren();
            containerTransparentMaskConstant.DestroyChildren();
            containerAdditionalGraphicConstant.DestroyChildren();
            containerTransparentMaskWorld.DestroyChildren();
            containerAdditonalGraphicWorld.DestroyChildren();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Clearing before deactivation leaves no spawned prefab behind for the next Show.
        /// </summary>
        public void Hide()
        {
            ClearChildren();
            gameObject.SetActive(false);
        }
    }
}
