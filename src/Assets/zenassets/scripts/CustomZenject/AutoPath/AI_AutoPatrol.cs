/*
 * Drives an idle patrol: after a delay it picks a random pathfinding-graph node position far
 * enough from this object and fires it through the injected movement signal. Node positions are
 * rebuilt from each graph scan through the AstarPath post-scan event, which is hooked in OnEnable
 * and unhooked in OnDisable. The canMove reactive flag ties these together. Enabling sets it true,
 * and the Start subscription launches TrySearchNewPos whenever it becomes true. The coroutine
 * checks the flag again after every wait, so disabling cuts a search short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using UniRx;
using Random = UnityEngine.Random;
using Zenject;

public class AI_AutoPatrol : MonoBehaviour
{
    private AstarPath _pathScript;

    AstarPath PathScript
    {
        get
        {
            if (_pathScript == null)
            {
                _pathScript = AstarPath.active;
            }

            return _pathScript;
        }
    }

    [SerializeField]
    private float recoverySpeed;

    [SerializeField]
    private float minDistance;

    [SerializeField] private GameObject _gameObject;

    /// <summary>
    /// Distinct node positions from the last graph scan; empty until a scan has run.
    /// </summary>
    private List<Vector3> pointNodes = new List<Vector3>();
    private System.Random rnd = new System.Random();
    private BoolReactiveProperty canMove = new BoolReactiveProperty(false);

    [Inject] private SignalPlayerMovement signalPlayerMovement;

    void Awake()
    {
        if (_gameObject == null)
        {
            _gameObject = gameObject;
        }
    }

    void OnEnable()
    {
        AstarPath.OnGraphPostScan += OnGraphPostScan;
        canMove.Value = true;
    }

    void Start()
    {
        // A ReactiveProperty emits its current value on subscribe, and OnEnable has already set
        // the flag true, so the first search starts here.
        canMove.Subscribe((s) =>
        {
            if (s)
            {
                StartCoroutine(TrySearchNewPos());
            }
            else
            {
                StopCoroutine(TrySearchNewPos());
            }
        });
    }

    private void OnGraphPostScan(NavGraph graph)
    {
        pointNodes.Clear();
        graph.GetNodes((node) =>
        {
            var nodePoint = (Vector3) node.position;
            // Skips repeated positions so each distinct point is held once.
            if (!pointNodes.Contains(nodePoint))
            {
                pointNodes.Add(nodePoint);
            }
        });
    }

    void OnDisable()
    {
        AstarPath.OnGraphPostScan -= OnGraphPostScan;
        canMove.Value = false;
    }

    Vector3 SearchRandomPosition()
    {
        pointNodes.OrderBy(item => rnd.Next(pointNodes.Count));

        // The integer RandomRange excludes its upper bound, so the index stays in range. With zero
        // or one stored node, the current position is returned instead.
        if (pointNodes.Count > 1)
            return pointNodes[Random.RandomRange(0, pointNodes.Count)];

        return transform.position;
    }

    /// <summary>
    /// Compare current position and target position to calculate distance
    /// </summary>
    /// <param name="targetMovePos"></param>
    /// <returns></returns>
    float getNextDistance(Vector3 targetMovePos)
    {
        return Vector3.Distance(gameObject.transform.position, targetMovePos);
    }

    public void SearchNewPos()
    {
        if (_gameObject.activeSelf)
        {
            StartCoroutine(TrySearchNewPos());
        }
    }

    IEnumerator TrySearchNewPos()
    {
        yield return new WaitForSeconds(recoverySpeed);
        // Checked after the delay because the object may have been disabled while waiting.
        if(!canMove.Value)yield break;
        var newPos = transform.position;
        do
        {
            newPos = SearchRandomPosition();
            if (getNextDistance(newPos) < minDistance)
            {
                // A pick closer than minDistance waits one frame before retrying. The loop keeps
                // trying each frame until a far-enough point appears or canMove turns false.
                yield return null;
                if (!canMove.Value) yield break;
            }
        } while (getNextDistance(newPos) < minDistance);

        signalPlayerMovement.Fire(newPos);
    }
}
