/*
 * Asset describing a single decoration: category, subcategory, part, variation, file name,
 * direction, the prefab to place, a one-shot particle pool object and optional looping particles
 * with a local offset. PreviewIcon is filled lazily from the prefab's sprite and cached in a
 * private field.
 */
using System;
using AdvancedInspector;
using CodeBureau;
using UnityEngine;
using UnityEngine.Serialization;
using static Fentaza.Dreamscapes.Environment.DecorationModel;

namespace Fentaza.Dreamscapes.Environment
{
    [CreateAssetMenu(fileName = "DecorationData", menuName = "Dreamscapes/Environment/Data/Decoration Data")]
    public class DecorationModel : ScriptableObject
    {
        /// <summary>
        /// Each direction carries a short StringValue code. Empty maps to "EMPTY", the same text as
        /// DecorationDatabase.Empty.
        /// </summary>
        public enum Direction
        {
            [StringValue("EMPTY")] Empty,
            [StringValue("NoDir")] None,
            [StringValue("N")] North,
            [StringValue("W")] West,
            [StringValue("S")] South,
            [StringValue("E")] East,
            [StringValue("NW")] NorthWest,
            [StringValue("NE")] NorthEast,
            [StringValue("SW")] SouthWest,
            [StringValue("SE")] SouthEast
        }

        public string Category;
        public string SubCategory;
        public string Part;
        public int Variation;
        public string FileName;

        [ AdvancedInspector.Descriptor( Name = "Direction" )]public Direction ObjectDirection;

        public GameObject DecorationObject;
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old field name ParticleObject load into
        /// this field.
        /// </summary>
        [FormerlySerializedAs("ParticleObject")] public DynamicPoolObject OneShotParticles;

        /// <summary>
        /// The two looping particle fields below name HasLoopingParticles in their inspector
        /// attribute, so they are tied to this flag.
        /// </summary>
        [SerializeField, Group("Looping Particles")] private bool hasLoopingParticles = default;
        [SerializeField, Inspect(nameof(HasLoopingParticles)), Group("Looping Particles")] private GameObject loopingParticles = default;
        [SerializeField, Inspect(nameof(HasLoopingParticles)), Group("Looping Particles")] private Vector3 loopingParticlesLocalPosition = default;

        [Inspect(1), PreviewSprite]
        public Sprite PreviewIcon
        {
            // Takes the sprite of the first SpriteRenderer on the prefab or its children. The
            // cache is private and not marked SerializeField, so Unity does not save it. If
            // nothing is found it stays null, and the search runs again on every read.
            get
            {
                if (previewIcon == null && DecorationObject != null)
                {
                    var spriteRenderer = DecorationObject.GetComponentInChildren<SpriteRenderer>();

                    if (spriteRenderer != null)
                    {
                        this.previewIcon = spriteRenderer.sprite;
                    }
                }

                return this.previewIcon;
            }
        }

        public GameObject LoopingParticles => loopingParticles;
        public Vector3 LoopingParticlesLocalPosition => loopingParticlesLocalPosition;

        private Sprite previewIcon;

        public bool HasLoopingParticles()
        {
            return hasLoopingParticles;
        }
    }
}
