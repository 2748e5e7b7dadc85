/*
 * Unity component that shows one decoration chosen through the quest states attached to it. Each
 * QuestState pairs a quest id with a group. SetSelectedIndex asks the active state for the
 * decoration model at an index, copies that model's sprite and local pose onto this object's child
 * sprite renderer, and rebuilds looping particles under a child container. When no active state is
 * set, the first entry of the quest state list is used, so the list must hold at least one entry
 * before any index is selected. ActivateFx pulses the sprite colour with a looping tween, and
 * PlayParticles spawns one-shot effects from a pool and returns them after a fixed delay.
 */
using AdvancedInspector;
using DG.Tweening;
// using Vellaro.BaseUtils;
using Vellaro.Extensions;
using UnityEngine;


namespace Fentaza.Dreamscapes.Environment
{
    public class DecorationObject : MonoBehaviour
    {
        // SERIALIZED FIELDS

        [SerializeField]
        [ReadOnly]
        private QuestState activeQuestState;
        [SerializeField]
        [Descriptor(Name = "Spawn Point")]
        private Transform spawnPointTransform;
        [SerializeField]
        private string id;

        /// <summary>
        /// Holds the index last passed to SetSelectedIndex; without SerializeField, Unity does not
        /// save it with the object.
        /// </summary>
        [ReadOnly]
        private int selectedIndex;
        
        // PRIVATE FIELDS

        private Transform loopingParticlesContainer;

        private SpriteRenderer spriteRenderer;
        private Tween colorTween;
        private Material decorationMaterial;

        [SerializeField]
        private System.Collections.Generic.List<QuestState> questStates = new System.Collections.Generic.List<QuestState>();

        
        public string ID
        {
            get
            {
                // The first read with an empty id creates a new GUID string, and later reads
                // return that same value.
                if (string.IsNullOrEmpty(id))
                {
                    id = System.Guid.NewGuid().ToString();
                }

                return id;
            }
        }

        public Transform LoopingParticlesContainer
        {
            get
            {
                // The child is looked up again on every read, so the cached field always reflects
                // the current hierarchy. If the child is missing, it is created at the local
                // origin, because worldPositionStays is false.
                loopingParticlesContainer = transform.Find("LoopingParticlesContainer");

                if (loopingParticlesContainer == null)
                {
                    loopingParticlesContainer = new GameObject("LoopingParticlesContainer").transform;
                    loopingParticlesContainer.SetParent(transform, false);
                }

                return loopingParticlesContainer;
            }
        }        
          
        public DecorationModel Model { get; private set; }

        public Transform SpawnPointTransform
        {
            get
            {
                // Only a successful lookup is cached; if no child named SpawnPoint exists this
                // stays null, and PlayParticles falls back to the object's own position.
                if (spawnPointTransform == null)
                {
                    spawnPointTransform = transform.Find("SpawnPoint");
                }

                return spawnPointTransform;
            }
        }

        public int SelectedIndex => selectedIndex;

        public System.Collections.Generic.List<QuestState> QuestStates
        {
            get => questStates;
            set => questStates = value;
        }

        public QuestState ActiveQuestState
        {
            get
            {
                // Falls back to the first list entry, so reading this with an empty list throws
                // from the List indexer.
                if (activeQuestState == null)
                {
                    SetDefaultActiveQuestState();

                }

                return activeQuestState;
            }
        }

        public SpriteRenderer SpriteRenderer
        {
            get
            {
                if (spriteRenderer == null)
                {
                    spriteRenderer = GetComponentInChildren<SpriteRenderer>();
                }
                return spriteRenderer;
            }
        }

        public void SetQuestStates(System.Collections.Generic.List<QuestState> states)
        {
            questStates = states;
        }

        public void SetActiveQuestState(string id)
        {
            QuestState state = questStates.Find(q => q.QuestId == id);

            // An unknown or null id selects the first entry rather than failing, unlike
            // GetQuestStateById.
            activeQuestState = state ?? QuestStates[0];
        }

        public void SetActiveQuestState(QuestState questState)
        {
            activeQuestState = questState;
        }

        public void SetDefaultActiveQuestState()
        {
            activeQuestState = QuestStates[0];
        }

        public QuestState GetQuestStateById(string id)
        {
            // The list is scanned twice, once to test and once to fetch, and a missing id throws
            // instead of returning null.
            if (!questStates.Exists(q => q.QuestId == id))
            {
                throw new System.Exception("Can't find quest states with id: " + id);
            }

            return questStates.Find(q => q.QuestId == id);
        }

        public void SetSelectedIndex(int index)
        {
            selectedIndex = index;
            // The model is resolved through ActiveQuestState, so an unset active state becomes the
            // first quest state here.
            Model = ActiveQuestState.GetDecorationModel(index);

            // SetToEmpty does not end the method, so an EMPTY model that still has a
            // DecorationObject gets its sprite and particles applied afterwards.
            if (Model.Category == "EMPTY")
            {
                SetToEmpty();
            }

            // With no DecorationObject there is nothing to copy, and any current looping particles
            // stay as they are.
            if (Model.DecorationObject == null)
            {
                return;
            }

            UpdateView();
            UpdateParticles();
        }

        [System.Serializable]
        public class QuestState : IDataChanged
        {

            public DecorationModel GetDecorationModel(int index)
            {
                // Resolves the model by this state's Group key and the index inside that group.
                return QuestModel.GetDecorationModel(Group, index);
            }

            [System.Obsolete("Will not get serialed into asset bundle, please use quest id instead and seacrh in database")]
            [Expandable(false)] [SerializeField] public QuestModel QuestModel;
            /// <summary>
            /// Backing store for QuestId, hidden in the inspector; when it is empty, the QuestId
            /// getter copies the id from QuestModel.
            /// </summary>
            [SerializeField] [HideInInspector] private string questId = string.Empty;
            [Inspect("ShowGroup"), Restrict("ValidGroups")] public string Group;
            public int GroupSortingOrder;

            public string QuestId
            {
                get
                {
                    if (string.IsNullOrEmpty(questId))
                    {
                        questId = QuestModel.QuestId;
                    }

                    return questId;
                }

                set => questId = value;
            }

            public QuestState()
            {
            }

            public QuestState(string group, string questId, int sortingOrder)
            {
                Group = group;
                QuestId = questId;
                GroupSortingOrder = sortingOrder;
            }

            /// <summary>
            /// Inspector callback named in the Inspect attribute above, so Group is shown only when
            /// a QuestModel is assigned.
            /// </summary>
            private bool ShowGroup()
            {
                return QuestModel != null;
            }

            /// <summary>
            /// Restrict callback that limits Group to the keys of the model's DecorationModelsGroup
            /// entries; it returns null when there is no model.
            /// </summary>
            private System.Collections.IList ValidGroups()
            {
                if (QuestModel == null)
                {
                    return null;
                }

                var validGroups = new System.Collections.Generic.List<string>();
                for (var i = 0; i < QuestModel.DecorationModelsGroup.Count; i++)
                {
                    validGroups.Add(QuestModel.DecorationModelsGroup[i].Key);
                }

                return validGroups;
            }

            /// <summary>
            /// Only logs; it does not raise OnDataChanged.
            /// </summary>
            public void DataChanged()
            {
                Debug.Log("data changed");
            }

            public event GenericEventHandler OnDataChanged;
        }

        public Material DecorationMaterial
        {
            get
            {
                if (decorationMaterial == null)
                {
                    // Loaded once from a Resources folder and cached for later reads.
                    decorationMaterial = Resources.Load<Material>("SpriteDecorationMaterial");
                }

                return decorationMaterial;
            }
        }

        private void ResetColor()
        {
            SpriteRenderer.color = new Color(1, 1, 1, 1);
        }

        public void ActivateFx(bool isOn)
        {
            // Resetting to white first means the pulse always starts from full colour.
            ResetColor();

            if (!isOn)
            {
                if (colorTween != null)
                {
                    // Kills the running tween so it stops writing the colour before the reset
                    // below.
                    TweenExtensions.Kill(colorTween);
                }
                ResetColor();
            }
            else
            {
                Color32 finalColor = new Color32(190, 190, 190, 255);
                // Fades between white and grey (190 of 255 per channel) over 0.65 seconds each
                // way, with -1 loops in Yoyo mode, so it repeats until killed.
                colorTween = SpriteRenderer.DOColor(finalColor, 0.65f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                colorTween.Play();
            }

        }

        public void PlayParticles(DynamicPoolManager particlesPoolManager)
        {
            if (Model == null)
            {
                return;
            }

            if (Model.OneShotParticles == null)
            {
                return;
            }

            Vector3 spawnPoint;

            if (SpawnPointTransform == null)
            {
                spawnPoint = transform.position;
            }
            else
            {
                // Converts the spawn point's local position through this transform, which matches
                // its world position when the spawn point is a direct child.
                spawnPoint = transform.TransformPoint(SpawnPointTransform.localPosition);
            }

            GameObject particlesObj = particlesPoolManager.SpawnObject(Model.OneShotParticles.gameObject, spawnPoint);

            ParticleSystem particles = particlesObj.GetComponentInChildren<ParticleSystem>();

            // The pooled object is returned after a fixed 2 seconds, whatever the particle
            // system's own duration.
            float particlesDuration = 2f;
            DynamicPoolObject obj = particlesObj.GetComponent<DynamicPoolObject>();
            StartCoroutine(CoDestroyParticles(particlesPoolManager, obj, particlesDuration));
        }

        /// <summary>
        /// Runs as a coroutine on this component, so the despawn depends on this component staying
        /// active for the delay.
        /// </summary>
        private System.Collections.IEnumerator CoDestroyParticles(DynamicPoolManager particlesPoolManager, DynamicPoolObject obj, float duration)
        {
            yield return new WaitForSeconds(duration);

            particlesPoolManager.DespawnObject(obj);
        }

        private void SetToEmpty()
        {
            SpriteRenderer.sprite = null;
            var polyCollider = GetComponentInChildren<PolygonCollider2D>();
            if (polyCollider != null)
            {
                // Collapses the collider to a single point at the origin so it no longer covers
                // any area.
                polyCollider.points = new[] { Vector2.zero };
            }
        }

        private void UpdateView()
        {
            // Takes the sprite from the model's prefab renderer and copies its local position and
            // rotation, but not its scale.
            var view = Model.DecorationObject.GetComponentInChildren<SpriteRenderer>();

            SpriteRenderer.sprite = view.sprite;
            SpriteRenderer.transform.localPosition = view.transform.localPosition;
            SpriteRenderer.transform.localRotation = view.transform.localRotation;
        }

        private void UpdateParticles()
        {
            bool isLooping = Model.HasLoopingParticles();

            if (!isLooping)
            {
                // Uses the cached field, not the property, so a container that was never fetched
                // through LoopingParticlesContainer is left in place.
                if (loopingParticlesContainer != null)
                {
                    Destroy(loopingParticlesContainer.gameObject);
                }

                return;
            }

            if (Model.LoopingParticles == null)
            {
                Debug.LogWarningFormat("DecorationModel {0} is marked with 'HasLoopingParticles' but has no 'LoopingParticles' assigned!", Model.name);
                return;
            }

            // Earlier looping effects are cleared first so that switching decorations does not
            // stack instances.
            if (LoopingParticlesContainer.childCount > 0)
            {
                LoopingParticlesContainer.DestroyChildren();
            }

            var particles = Instantiate(Model.LoopingParticles);

            // Setting parent keeps the world pose, so scale and local position are then set
            // explicitly relative to the container.
            particles.transform.parent = LoopingParticlesContainer;
            particles.transform.localScale = Vector3.one;
            particles.transform.localPosition = Model.LoopingParticlesLocalPosition;
        }
    }
}
