/*
 * Turns a left-click on the world into a movement request for the player. A press records the time
 * and screen position and subscribes to per-frame checks for the button release. A release counts
 * as a click only if it happens at exactly the pressed position and not over UI. The click is then
 * raycast against the "Pathable" layer, and the hit point is fired on SignalPlayerMovement.
 * Movement is only requested while the UI's active state is MainMenu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using DG.Tweening;
using Dreamscapes.Quest;
using UniRx;
using UniRx.Triggers;

namespace Fentaza.Dreamscapes.Environment
{
    public class PlayerMovementController : MonoBehaviour,
                                            IActivatable, 
                                            IDeactivatable
    {
        [Serializable]
        public class DataSettings
        {
            [SerializeField] private LayerMask layerMask;
            [SerializeField] private float inputRate = 0.25f;
            
            public float InputRate { get { return inputRate; } }
            public LayerMask LayerMask { get { return layerMask; } }
        }

        [Inject] private DataSettings dataSettings;
        [Inject] private SignalPlayerMovement signalPlayerMovement;
        
        private Vector3 downPosition = Vector3.zero;
        
        DateTimeOffset mouseDownTime;
        
        IDisposable onDownDisposable;
        IDisposable onUpDisposable;

        [Inject] private Fentaza.Dreamscapes.UI.UIModel uIModel;
        
        public void Activate()
        {
        }
        
        /// <summary>
        /// Disposes the release subscription and any press subscription so no further clicks are
        /// processed.
        /// </summary>
        public void Deactivate()
        {
            if (onDownDisposable != null)
            {
                onDownDisposable.Dispose();
            }
            
            if (onUpDisposable != null)
            {
                onUpDisposable.Dispose();
            }
        }

        /// <summary>
        /// Takes an isometric-space position and writes it straight to the IsoTransform, with no
        /// pathing or animation.
        /// </summary>
        public void TeleportTo(Vector3 isoPos)
        {
            GetComponent<IsoTransform>().Position = isoPos;
        }
        
        void OnDown(Timestamped<Unit> ts)
        {
            mouseDownTime = ts.Timestamp;
            
            downPosition = Input.mousePosition;
            
            // Disposes the previous release subscription so that repeated presses never leave more
            // than one release watcher active.
            if (onUpDisposable != null)
            {
                onUpDisposable.Dispose();
            }
            
            onUpDisposable = this.UpdateAsObservable()
                                 .Where(x => Input.GetMouseButtonUp(0))
                                 .Select(x => Input.mousePosition)
                                 .Subscribe(OnUp);
        }

        void OnUp(Vector3 targetPos)
        {
            // Vector3.Equals compares exactly, so any mouse movement between press and release,
            // even one pixel, cancels the move. Releases over a UI element are ignored too.
            if (!targetPos.Equals(downPosition) || EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            AttemptMove(targetPos);
        }

        void AttemptMove(Vector3 targetPos)
        {
            var activeState = uIModel.activeState;
            
            if(activeState.Name != Fentaza.Dreamscapes.UI.EnumState.MainMenu)
            {
                return;
            }
            
            // ScreenPointToRay takes the screen-space mouse position recorded at release.
            var ray = Camera.main.ScreenPointToRay(targetPos);
            RaycastHit hit;
            
            // Shifting 1 by the layer index builds a mask containing only that layer, so other
            // colliders are not hit.
            if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Pathable")))
            {
                Debug.Log(hit.collider.gameObject.name + " clicked as target position");
                
                // The world-space hit point is broadcast; WaypointAgentNew listens for this signal
                // and paths to it.
                signalPlayerMovement.Fire(hit.point);
            }
        }
    }
}
