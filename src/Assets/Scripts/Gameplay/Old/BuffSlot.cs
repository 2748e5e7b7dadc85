/*
 * Spawns the buff prefab under its container once at Start, through the injected Zenject container
 * so the spawned instance is injected too.
 */
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BuffSlot : MonoBehaviour
    {
        [Inject]
        DiContainer _container;

        public Transform buffSlotContainer;
        public GameObject buffPrefab;

        /// <summary>
        /// Subclasses may override this to stop spawning; the base version always allows it.
        /// </summary>
        public virtual bool IsBuffActive()
        {
            return true;
        }

        void Start()
        {
            if (IsBuffActive() && buffPrefab != null && buffSlotContainer != null)
            {
                _container.InstantiatePrefab(buffPrefab, buffSlotContainer);
            }
        }
    }
}
