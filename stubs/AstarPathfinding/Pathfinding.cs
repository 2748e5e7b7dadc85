// Stand-in for the A* Pathfinding Project (Pathfinding, AstarPath): point graphs scanned from the scene, straight-line paths, a lerping mover.
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

/// <summary>The scene's pathfinding system: holds the graphs and scans them.</summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public static OnGraphDelegate OnGraphPostScan;

    public AstarData data = new AstarData();
    public bool isScanning { get; private set; }

    void Awake() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    public void Scan()
    {
        foreach (var graph in data.graphs) foreach (var _ in ScanAsync(graph)) { }
    }

    public IEnumerable<Progress> ScanAsync(NavGraph graph)
    {
        if (graph == null) yield break;
        isScanning = true;
        yield return new Progress(0f, "Scanning " + graph.GetType().Name);
        graph.ScanInternal();
        isScanning = false;
        OnGraphPostScan?.Invoke(graph);
        yield return new Progress(1f, "Done");
    }
}

namespace Pathfinding
{
    public delegate void OnGraphDelegate(NavGraph graph);
    public delegate void OnPathDelegate(Path p);

    public struct Progress
    {
        public readonly float progress;
        public readonly string description;
        public Progress(float progress, string description) { this.progress = progress; this.description = description; }
    }

    /// <summary>Integer position in millimetres, as graph nodes keep it.</summary>
    public struct Int3
    {
        public const int Precision = 1000;
        public int x, y, z;
        public Int3(Vector3 v) { x = Mathf.RoundToInt(v.x * Precision); y = Mathf.RoundToInt(v.y * Precision); z = Mathf.RoundToInt(v.z * Precision); }
        public static explicit operator Vector3(Int3 i) => new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
        public static explicit operator Int3(Vector3 v) => new Int3(v);
    }

    /// <summary>Integer 2D grid key (x, y); value equality so it can key a dictionary.</summary>
    [Serializable]
    public struct Int2 : IEquatable<Int2>
    {
        public int x, y;
        public Int2(int x, int y) { this.x = x; this.y = y; }
        public bool Equals(Int2 other) => x == other.x && y == other.y;
        public override bool Equals(object o) => o is Int2 other && Equals(other);
        public override int GetHashCode() => x * 73856093 ^ y * 19349663;
        public override string ToString() => "(" + x + ", " + y + ")";
    }

    public class GraphNode
    {
        public Int3 position;
        public GameObject gameObject;
    }

    public class PointNode : GraphNode { }

    [Serializable]
    public class AstarData
    {
        public NavGraph[] graphs = { new PointGraph() };
        public PointGraph pointGraph => graphs.OfType<PointGraph>().FirstOrDefault();
    }

    public abstract class NavGraph
    {
        public abstract void GetNodes(Action<GraphNode> action);
        internal abstract void ScanInternal();
    }

    /// <summary>Nodes at the children of <see cref="root"/> (recursively when <see cref="recursive"/>), else at objects tagged <see cref="searchTag"/>.</summary>
    [Serializable]
    public class PointGraph : NavGraph
    {
        public Transform root;
        public string searchTag;
        public bool recursive = true;
        public readonly List<PointNode> nodes = new List<PointNode>();

        public override void GetNodes(Action<GraphNode> action) { foreach (var n in nodes) action(n); }

        internal override void ScanInternal()
        {
            nodes.Clear();
            if (root != null) AddChildren(root);
            else if (!string.IsNullOrEmpty(searchTag))
                foreach (var go in GameObject.FindGameObjectsWithTag(searchTag)) Add(go.transform);
        }

        void AddChildren(Transform parent)
        {
            foreach (Transform child in parent)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                Add(child);
                if (recursive) AddChildren(child);
            }
        }

        void Add(Transform t) => nodes.Add(new PointNode { position = (Int3)t.position, gameObject = t.gameObject });
    }

    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    /// <summary>Finds paths for its object: the straight line from start to end.</summary>
    public class Seeker : MonoBehaviour
    {
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            // Always the two points start and end, with no graph search, and the callback runs
            // before StartPath returns; the A* Pathfinding Project searches the graphs and calls
            // back only once the path is computed, usually in a later frame.
            var p = new Path { vectorPath = { start, end } };
            callback?.Invoke(p);
            return p;
        }
    }

    /// <summary>Moves its object in a straight line towards <see cref="target"/> at <see cref="speed"/> units per second.</summary>
    public class AILerp : MonoBehaviour
    {
        public Transform target;
        public float speed = 3f;
        /// <summary>
        /// Never read here; in the A* Pathfinding Project it turns on automatic path recalculation.
        /// </summary>
        public bool canSearch = true;
        public bool canMove = true;
        public float endReachedDistance = 0.01f;
        public bool targetReached { get; private set; }
        Transform reachedTarget;
        bool wasMoving;

        public virtual void OnTargetReached() { }

        protected virtual void Update()
        {
            if (canMove && !wasMoving) targetReached = false;
            wasMoving = canMove;
            if (!canMove || target == null) return;
            if (target != reachedTarget) targetReached = false;
            if (targetReached) return;
            var to = target.position;
            // Goes straight at the target whatever lies between, where the package's AILerp moves
            // along a path its Seeker found on the graph.
            transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, to) <= endReachedDistance)
            {
                targetReached = true;
                reachedTarget = target;
                OnTargetReached();
            }
        }
    }
}
