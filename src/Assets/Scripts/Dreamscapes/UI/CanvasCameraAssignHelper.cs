/*
 * Sets the attached Canvas's worldCamera to a Camera resolved from the Zenject container by id. On
 * Start it uses the serialized id, but only if the container has a binding for it. Callers can
 * also assign a camera later, either by instance or by another id.
 */
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasCameraAssignHelper : MonoBehaviour {

        [SerializeField] private string id;

        [Inject] DiContainer container;
        private Canvas canvas;

        #region Getter / Setter

        public Canvas Canvas {
            get { 
                if (canvas == null) {
                    canvas = GetComponent<Canvas>();
                }

                return canvas;
            }
        }

        #endregion



        public void AssignCamera(Camera cam)
        {
            if (Debug.isDebugBuild) {
                Debug.Log("Cam: " + cam);
            }
            Canvas.worldCamera = cam;
        }

        public void AssignCamera(string camId)
        {
            // Unlike Start, this resolves the id without first checking that the container has a
            // binding for it.
            AssignCamera(container.ResolveId<Camera>(camId));
        }

        public void AssignDefaultCamera() {
            AssignCamera(id);
        }

        void Start ()
        {
            if(!container.HasBindingId<Camera>(id)) {
                return;
            }

            AssignDefaultCamera();
        }
    }
}
