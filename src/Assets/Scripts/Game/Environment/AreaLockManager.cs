/*
 * Unlocks map areas in order by moving each area's pathfinding nodes out of its own NodesContainer
 * into one shared container, then rescanning the A* graph. Areas past the unlocked index are
 * tinted gray. On Start it reads the stored area progress and applies it without saving it again.
 * UnlockArea can reveal and scan per call, while UnlockAreas defers scanning to a single pass at
 * the end.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using Vellaro.Extensions;
using SRF;
using Zenject;
using System.Linq;
using Pathfinding;

namespace Fentaza.Dreamscapes.Environment
{
    public class AreaLockManager : MonoBehaviour
    {
        private const string NodesContainerName = "NodesContainer";

        [Inject]
        PlayerStateData playerStateData;

        [Inject]
        PlayerStateDataMutator playerStateDataMutator;

        [SerializeField]
        private Transform nodesContainerTarget;

        [SerializeField]
        private List<Transform> mapSources;

        [SerializeField]
        private AstarPath astarPath;

        #region Public Methods
        /// <summary>
        /// With four sources and maxIndex 1, areas 0 and 1 get their nodes moved and areas 2 and 3
        /// are dimmed. The sprite colors of unlocked areas are left unchanged here, since reveal is
        /// false.
        /// </summary>
        public void UnlockAreas(int maxIndex, bool save)
        {
            for (int i = 0; i < mapSources.Count; i++)
            {
                if (i <= maxIndex)
                {
                    // Saving and scanning are off per area, so progress is written once and the
                    // graph is scanned once after the loop.
                    UnlockArea(i, false, false, true);
                }
                else
                {
                    UnrevealArea(i);
                }
            }

            if (save)
            {
                playerStateDataMutator.SetAreaProgress(maxIndex);
            }

            astarPath.Scan();
        }

        public void UnlockArea(int index, bool save, bool reveal, bool scanImmediately)
        {
            Debug.Log("Unlock Area Index: " + index);
            // Indexes at or past the end of the list only log a warning and change nothing.
            if (index >= mapSources.Count)
            {
                Debug.LogWarning("No Area to be Unlocked");
                return;
            }

            var sourceTransform = mapSources[index];
            var sourceNodesContainer = sourceTransform.Find(NodesContainerName);

            if (reveal)
            {
                RevealArea(sourceTransform);
            }


            // Snapshots the children before reparenting, because each SetParent removes a child
            // from the container being walked.
            var children = sourceNodesContainer.GetChildren().ToArray();

            foreach (var node in children)
            {
                // worldPositionStays true keeps each node at its current world position under the
                // new parent.
                node.SetParent(nodesContainerTarget, true);
            }

            // Callers unlocking several areas pass false and scan once themselves.
            if (scanImmediately)
            {
                astarPath.Scan();
            }
        }
        #endregion

        #region Private Functions

        void RevealArea(int index)
        {
            RevealArea(mapSources[index]);
        }

        void RevealArea(Transform area)
        {
            var spriteRendererList = area.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRendererList)
            {
                spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        void UnrevealArea(int index)
        {
            UnrevealArea(mapSources[index]);
        }

        void UnrevealArea(Transform area)
        {
            var spriteRendererList = area.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRendererList)
            {
                // Half-gray dims locked areas while keeping them fully opaque; RevealArea restores
                // plain white.
                spriteRenderer.color = new Color(.5f, .5f, .5f, 1f);
            }
        }

        #endregion

        #region Unity Messages
        private void Start()
        {
            // The stored progress is cast to int and not saved again, since it came from saved
            // state.
            UnlockAreas((int)playerStateData.currentAreaProgress.Value, false);
        }
        #endregion

    }

}
