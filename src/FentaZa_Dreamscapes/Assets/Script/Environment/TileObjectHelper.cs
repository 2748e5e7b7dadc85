/*
 * Editor-only helper for a tile object: in edit mode it mirrors an inspector pivot onto the
 * object's first child, and it offers inspector buttons that move the tile, push sprite changes
 * from a source atlas to its prefab, or clear the child's sprite. Awake removes the component once
 * the game plays, so none of this runs at runtime.
 */
using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using AdvancedInspector;
using Vellaro.Extension;
using UltimateIsometricToolkit.TilemapObject;
using Vellaro.Extensions;

namespace Fentaza.Dreamscapes.Environment
{
    [ExecuteInEditMode]
    public class TileObjectHelper : MonoBehaviour
    {
        public Texture2D SourceAtlas;

        [SerializeField]
        private bool affectInstances = false;
        [HideInInspector, SerializeField]
        private Vector3 lastPivot;
        [SerializeField, Inspect, DescriptorAttribute(Name = "X Pivot"), Group("Pivot Setting")]
        private Vector3 pivot = new Vector3();

        [Inspect, DescriptorAttribute(Name = "X"), Group("Move")]
        private int moveX = 0;
        [Inspect, DescriptorAttribute(Name = "Y"), Group("Move")]
        private int moveY = 0;

        private Transform child;

        [Inspect, Group("Move")]
        public void Move()
        {
            if (!(gameObject.activeInHierarchy && gameObject.scene.name != "Null" && gameObject.HasComponent<IsoTransform>())) return;

            EnvironmentMap.Instance.MoveTileObject(GetComponent<IsoTransform>(), moveX, moveY);
        }

        [Inspect]
        public void Apply()
        {
            if (!(gameObject.activeInHierarchy && gameObject.scene.name != "Null" && SourceAtlas != null))
            {
                Debug.LogWarning("Assign texture atlas !");
                return;
            }

            EnvironmentMap.Instance.ApplyChangesToPrefab(gameObject, SourceAtlas, affectInstances);
        }

        [Inspect, Group("Set Child Sprite Empty")]
        public void SetChildEmpty()
        {
            if (!(gameObject.activeInHierarchy && gameObject.scene.name != "Null" && child.HasComponent<SpriteRenderer>())) return;

            child.gameObject.GetComponent<SpriteRenderer>().sprite = null;
        }

        private void Update()
        {
            if (pivot != lastPivot)
            {
                child.localPosition = pivot;
                lastPivot = pivot;
            }
        }

        /// <summary>
        /// Takes the first child as the pivot target and reads its current position into pivot, so
        /// the two start equal; with no children, child stays unset.
        /// </summary>
        private void Awake()
        {
            var childrenCount = transform.childCount;
            if (childrenCount > 0)
            {
                child = transform.GetChild(0);
                pivot = child.localPosition;
            }
            if (Application.isPlaying)
            {
                Destroy(this);
            }

        }

    }
}
