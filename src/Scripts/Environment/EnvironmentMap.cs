/*
 * Editor-facing isometric tile map with a grid of Columns by Rows cells and named layers whose
 * tiles are keyed by grid cell. Multiplying a cell key by GetIsoScale gives its iso position, and
 * MoveTileObject uses this to re-key a tile within its layer. While the grid flag is on,
 * OnDrawGizmos draws the cell lines and also sizes the box collider and the "Quad" child to cover
 * the grid. Component references are looked up lazily and cached.
 */
namespace Fentaza.Dreamscapes.Environment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.UltimateIsometricToolkit.Scripts.Core;
    using Assets.UltimateIsometricToolkit.Scripts.Utils;
    using Vellaro.Extension;
    using AdvancedInspector;
    using global::Pathfinding;
    using UltimateIsometricToolkit.physics;
    using UnityEngine;
    using UnityEngine.Serialization;
    using static Assets.UltimateIsometricToolkit.Scripts.Utils.Isometric;

    /// <summary>
    /// ExecuteInEditMode lets Unity run this component's callbacks outside play mode; the
    /// IsoTransform requirement backs the IsoTransform getter and the gizmo origin.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(IsoTransform))]
    [Serializable]
    public class EnvironmentMap : MonoBehaviour
    {
        public const string AssetDatabasePath = "Assets/Editor Default Resources/";

        public const string PrefabsFolderName = "Prefabs/";

        public const string TexturesFolderName = "Textures/";

        /// <summary>
        /// Divisor that turns pixel tile sizes into iso-space units.
        /// </summary>
        public const float Ppu = 100f;

        public const float IsometricScale = 0.703125f;

        /// <summary>
        /// Grid width in cells; MoveTileObject accepts x keys 0..Columns-1, and the gizmos size the
        /// collider and quad from it.
        /// </summary>
        [SerializeField] [HideInInspector] private int columns;

        /// <summary>
        /// Grid height in cells, bounding y keys 0..Rows-1 in the same way.
        /// </summary>
        [SerializeField] [HideInInspector] private int rows;

        [HideInInspector] public Transform LayersContainer;

        [HideInInspector] public string TexturesPath = string.Empty;

        [HideInInspector] public string PrefabsPath = string.Empty;

        [SerializeField] [HideInInspector] private IsoTransform isoTransform;

        [SerializeField] [HideInInspector] private IsoBoxCollider isoBoxCollider;

        [SerializeField] [HideInInspector] private IsoTransform quadIsoTransform;

        [SerializeField] [HideInInspector] private MeshRenderer quadRenderer;

        [SerializeField] [HideInInspector] private GameObject isoPrefab;

        public DecorationDatabase decorationDatabase;

        [HideInInspector] public List<string> TexturesGroup = new List<string>();
        
        [SerializeField]
        [HideInInspector]
        private bool showTransformPreview;

        [SerializeField]
        [HideInInspector]
        private bool isPaintMode;

        [SerializeField] public StringMapLayerDictionary MapLayersDictionary = new StringMapLayerDictionary();
        public Int2GameObjectDictionary NewWaypointNodesDictionary = new Int2GameObjectDictionary();
        public Int2IsoTransformDictionary NewWalkableTilesDictionary = new Int2IsoTransformDictionary();

        public List<ParticleQuestDecorationPair> DefaultQuestParticle = new List<ParticleQuestDecorationPair>();
        public List<ParticleQuestDecorationPair> CustomQuestParticle = new List<ParticleQuestDecorationPair>();
        private static EnvironmentMap instance;

        [SerializeField] [HideInInspector] private float tileSize = 64f;

        [SerializeField] [HideInInspector] private bool showGrid = true;

        public List<DecorationObject> DecorationObjects = new List<DecorationObject>();
        public List<QuestDecorationPair> QuestDecorationPairData;
        public List<CinematicQuestData> CinematicData = new List<CinematicQuestData>();

        /// <summary>
        /// Lazily finds the first active EnvironmentMap with FindObjectOfType; Unity's null check
        /// on a destroyed cached object triggers a fresh search, and if none is found it returns
        /// null.
        /// </summary>
        public static EnvironmentMap Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<EnvironmentMap>();
                }

                return instance;
            }
        }

        public float TileSize
        {
            get { return this.tileSize; }
            set { this.tileSize = value; }
        }

        public int Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }

        public int Rows
        {
            get { return this.rows; }
            set { this.rows = value; }
        }

        public GameObject IsoPrefab
        {
            get { return this.isoPrefab; }
        }

        /// <summary>
        /// Resolves the required IsoTransform on first use and caches it in the serialized field.
        /// </summary>
        public IsoTransform IsoTransform
        {
            get
            {
                if (this.isoTransform == null)
                {
                    this.isoTransform = GetComponent<IsoTransform>();
                }

                return this.isoTransform;
            }
        }

        /// <summary>
        /// Same lazy lookup, but the collider is not required, so this can stay null; the gizmo
        /// code checks for that.
        /// </summary>
        public IsoBoxCollider IsoBoxCollider
        {
            get
            {
                if (this.isoBoxCollider == null)
                {
                    this.isoBoxCollider = GetComponent<IsoBoxCollider>();
                }

                return this.isoBoxCollider;
            }
        }

        /// <summary>
        /// Requires a direct child named "Quad": Transform.Find returns null otherwise, and the
        /// chained GetComponent call then throws.
        /// </summary>
        public IsoTransform QuadIsoTransform
        {
            get
            {
                if (this.quadIsoTransform == null)
                {
                    this.quadIsoTransform = this.transform.Find("Quad").GetComponent<IsoTransform>();
                }

                return this.quadIsoTransform;
            }
        }

        public MeshRenderer QuadRenderer
        {
            get
            {
                if (this.quadRenderer == null)
                {
                    this.quadRenderer = this.QuadIsoTransform.GetComponent<MeshRenderer>();
                }

                return this.quadRenderer;
            }
        }

        /// <summary>
        /// Tile size after the isometric factor, in pixels; with the default TileSize of 64 this is
        /// 0.703125 × 64 = 45.
        /// </summary>
        public float IsometricTileSize
        {
            get { return IsometricScale * this.TileSize; }
        }

        public bool ShowGrid
        {
            get { return this.showGrid; }
            set { this.showGrid = value; }
        }

        public bool ShowTransformPreview
        {
            get
            {
                return this.showTransformPreview;
            }
            set
            {
                this.showTransformPreview = value;
            }
        }

        public bool IsPaintMode
        {
            get
            {
                return this.isPaintMode;
            }
            set
            {
                this.isPaintMode = value;
            }
        }

        /// <summary>
        /// One drawing layer: a container transform plus its tiles keyed by grid cell; the setters
        /// keep the container's name and sprite sorting in step with the stored values.
        /// </summary>
        [Serializable]
        public class MapLayer
        {
            public bool Active;

            public Transform Container;

            /// <summary>
            /// Lets data saved under the field name "LayerName" load into this private field.
            /// </summary>
            [FormerlySerializedAs("LayerName")]
            [SerializeField]
            private string layerName;

            [SerializeField] private int sortingOrder;

            [Obsolete]
            public StringIsoTransformDictionary IsoTransforms = new StringIsoTransformDictionary();

            [SerializeField]
            public Int2IsoTransformDictionary NewIsoTransforms = new Int2IsoTransformDictionary();

            public int SortingOrder
            {
                get
                {
                    return this.sortingOrder;
                }

                set
                {
                    this.sortingOrder = value;

                    if (this.Container == null)
                    {
                        return;
                    }

                    var spriteRenderers = this.Container.GetComponentsInChildrenOnly<SpriteRenderer>(false);
                    foreach (var spriteRenderer in spriteRenderers)
                    {
                        spriteRenderer.sortingOrder = value;
                    }
                }
            }

            public string LayerName
            {
                get
                {
                    return this.layerName;
                }

                set
                {
                    this.layerName = value;

                    if (this.Container == null)
                    {
                        return;
                    }

                    this.Container.gameObject.name = value;
                }
            }
        }

        /// <summary>
        /// Concrete [Serializable] subclasses fix UDictionary's type arguments, one for each
        /// key/value pairing the map stores.
        /// </summary>
        [Serializable]
        public class StringMapLayerDictionary : UDictionary<string, MapLayer>
        {
        }

        [Serializable]
        public class StringIsoTransformDictionary : UDictionary<string, IsoTransform>
        {
        }

        [Serializable]
        public class Int2IsoTransformDictionary : UDictionary<Int2, IsoTransform>
        {
        }

        [Serializable]
        public class StringGameObjectDictionary : UDictionary<string, GameObject>
        {
        }

        [Serializable]
        public class Int2GameObjectDictionary : UDictionary<Int2, GameObject>
        {
        }

        public void ApplyChangesToPrefab(GameObject toApplyGo, Texture2D sourceAtlas, bool affectInstances)
        {
        }

        /// <summary>
        /// Shifts a tile by whole cells within its own layer: finds the layer and entry holding the
        /// tile by reference, validates the target cell, then repositions the tile and re-keys it.
        /// </summary>
        public void MoveTileObject(IsoTransform tileObject, int xMove = 0, int yMove = 0)
        {
            // First throws if no layer's NewIsoTransforms holds this tile, so the tile must
            // already be registered in a layer.
            var layer = this.MapLayersDictionary.Values
                .First(l => l.NewIsoTransforms.Any(iso => iso.Value == tileObject));

            if (layer is null)
            {
                return;
            }

            var dict = layer.NewIsoTransforms;
            var keyValuePair = dict
                .First(iso => iso.Value == tileObject);

            var oldKey = keyValuePair.Key;
            var newKey = new Int2(oldKey.x + xMove, oldKey.y + yMove);

            // Valid cells are 0..Columns-1 by 0..Rows-1; with Columns 4, a target x of 4 is
            // rejected and the tile stays put.
            if (newKey.x < 0 || newKey.x >= this.Columns || newKey.y < 0 || newKey.y >= this.Rows)
            {
                Debug.LogWarning ("Out of boundaries");
                return;
            }

            // One tile per cell per layer; a move onto an occupied cell logs a warning and changes
            // nothing.
            if (dict.ContainsKey(newKey))
            {
                Debug.LogWarning($"{newKey} is already occupied by {dict[newKey].name}");
                return;
            }

            var scale = this.GetIsoScale();
            // Iso x and z are the cell key times the tile scale, and y is 0; e.g. TileSize 64
            // gives scale 0.45, so cell (4,3) sits at (1.8, 0, 1.35).
            tileObject.Position = new Vector3(newKey.x * scale, 0, newKey.y * scale);
            // The old entry is removed before the new one is added, so the tile is held under
            // exactly one key.
            dict.Remove(keyValuePair);
            dict.Add(newKey, tileObject);
        }

        /// <summary>
        /// World size of one cell: IsometricTileSize / Ppu, e.g. 45 / 100 = 0.45 for TileSize 64.
        /// </summary>
        public float GetIsoScale()
        {
            return this.IsometricTileSize / Ppu;
        }

        /// <summary>
        /// Runs when the editor draws gizmos; besides drawing the grid, it resizes the box collider
        /// and the quad, so that syncing happens only while ShowGrid is true.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (!this.showGrid)
            {
                return;
            }

            var before = Gizmos.color;
            Gizmos.color = new Color(1f, 0.92f, 0.016f, 0.25f);
            var isoPos = this.IsoTransform.Position;
            var scale = this.IsometricTileSize / Ppu;

            this.DrawTileLines(isoPos, scale);

            // Half a cell in world units; cells are centred on key × scale, so the grid's centre
            // sits (count - 1) × half from the origin.
            var half = this.IsometricTileSize * 0.5f / Ppu;

            if (this.IsoBoxCollider != null)
            {
                // The collider covers Columns × Rows cells with zero height; e.g. 10 columns at
                // scale 0.45 give width 4.5, centred at 9 × 0.225 = 2.025, midway between cell 0
                // and cell 9.
                this.IsoBoxCollider.Size = new Vector3(this.Columns * this.IsometricTileSize / Ppu, 0,
                    this.Rows * this.IsometricTileSize / Ppu);
                this.IsoBoxCollider.Center = new Vector3((this.Columns - 1) * half, 0, (this.Rows - 1) * half);
            }

            if (this.QuadIsoTransform != null)
            {
                // The quad's local x and y scale span the grid; its iso position uses the same
                // centring offset from this map's position.
                this.QuadIsoTransform.transform.localScale = new Vector3(
                    this.Columns * this.IsometricTileSize / Ppu,
                    this.Rows * this.IsometricTileSize / Ppu, 1);
                this.QuadIsoTransform.Position = new Vector3(
                    this.IsoTransform.Position.x + (this.Columns - 1) * half,
                    this.IsoTransform.Position.y,
                    this.IsoTransform.Position.z + (this.Rows - 1) * half
                );
            }

            Gizmos.color = before;
        }

        /// <summary>
        /// Draws Columns + 1 lines along z and Rows + 1 lines along x, offset by half a cell so
        /// they fall on cell borders, and converts each point with IsoToUnitySpace; e.g. Columns 2
        /// at scale 0.45 gives x offsets -0.225, 0.225 and 0.675.
        /// </summary>
        private void DrawTileLines(Vector3 isoPos, float scale)
        {
            var half = scale / 2f;

            for (int i = 0; i <= this.Columns; i++)
            {
                var from = IsoToUnitySpace(new Vector3(-half + isoPos.x + i * scale, 0,
                    -half + isoPos.z + this.Rows * scale));
                var to = IsoToUnitySpace(new Vector3(-half + isoPos.x + i * scale, 0, -half + isoPos.z));
                Gizmos.DrawLine(from, to);
            }

            for (int j = 0; j <= this.Rows; j++)
            {
                var from = IsoToUnitySpace(new Vector3(-half + isoPos.x + this.Columns * scale, 0,
                    -half + isoPos.z + j * scale));
                var to = IsoToUnitySpace(new Vector3(-half + isoPos.x, 0, -half + isoPos.z + j * scale));
                Gizmos.DrawLine(from, to);
            }
        }
    }
}
