/*
 * Singleton of tutorial hooks that show or hide environment UI pieces and turn camera pan and zoom
 * on or off. Each public method can be called on any instance and forwards to Instance. Only the
 * singleton's fields are used. Optional dependencies that were not injected are looked up with
 * FindObjectOfType on first use and cached. Awake keeps the first instance and destroys the
 * GameObject of any later one.
 */
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;
namespace Fentaza.Dreamscapes.Tutorial
{
    public class EnvironmentTutorialActions : MonoBehaviour
    {
        public static EnvironmentTutorialActions Instance { get; private set; }

        [InjectOptional]
        private DecorateWindowController decorateWindowController;

        [InjectOptional]
        private EnvironmentEditModeWindowController environmentEditModeWindowController;

        [Inject]
        private UI.UIEvent uiEvent;

        [InjectOptional]
        private Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom pc2dPanAndZoom;

        /// <summary>
        /// Calls on a non-singleton copy are redirected, so that copy's unresolved fields are never
        /// touched.
        /// </summary>
        public void ShowDecorateWindowConfirmButton(bool isShow)
        {
            if (this != Instance)
            {
                Instance.ShowDecorateWindowConfirmButton(isShow);
                return;
            }

            if (decorateWindowController == null)
            {
                // The found controller is cached, so the scene search runs only while the field is
                // null.
                decorateWindowController = FindObjectOfType<DecorateWindowController>();
            }

            decorateWindowController.ButtonConfirm.gameObject.SetActive(isShow);
        }

        public void ShowEnvironmentUi(bool isShow)
        {
            if (this != Instance)
            {
                Instance.ShowEnvironmentUi(isShow);
                return;
            }

            // UIEvent is a required injection, so unlike the other hooks it has no scene-search
            // fallback.
            uiEvent.TriggerSetMainCanvasVsibility(isShow);
        }


        public void ShowEditModeBackButton(bool isShow)
        {
            if (this != Instance)
            {
                Instance.ShowEditModeBackButton(isShow);
                return;
            }

            if (environmentEditModeWindowController == null)
            {
                environmentEditModeWindowController = FindObjectOfType<EnvironmentEditModeWindowController>();
            }

            environmentEditModeWindowController.SetBackButtonEnabled(isShow);
        }

        public void SetCameraPanAndZoomEnabled(bool enabled)
        {
            if(this != Instance)
            {
                Instance.SetCameraPanAndZoomEnabled(enabled);
                return;
            }

            if(pc2dPanAndZoom == null)
            {
                pc2dPanAndZoom = FindObjectOfType<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom>();
            }

            // Disabling the component stops the camera's pan and zoom input without removing it.
            pc2dPanAndZoom.enabled = enabled;
        }

        private void Awake()
        {
            // A later duplicate destroys its whole GameObject, leaving the first registered
            // instance as the singleton.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }
    }
}
