/*
 * Reveals or hides areas by a progress index, moves each unlocked area's pathfinding nodes into
 * the shared node container, and rescans the A* point graph. Initialize applies the saved progress
 * without saving it back. UnlockAreas walks every area in list order, unlocking indices up to
 * maxIndex and unrevealing the rest, and it saves once at the end if asked. Each unlock records
 * its index and starts a scan coroutine on the scene helper component. With 5 areas and maxIndex
 * 2, areas 0 to 2 are unlocked, 3 and 4 are unrevealed, and LastUnlockedAreaIndex ends at 2.
 */
using UnityEngine;
using Pathfinding;
using System.Collections;
using System.Linq;
using Zenject;

/// <summary>
/// Empty MonoBehaviour whose only use here is hosting the scan coroutines, since this plain class
/// cannot start one itself.
/// </summary>
public class AreaScanHelper : MonoBehaviour { }

namespace Fentaza.Dreamscapes.Environment
{
  public class AreaLockController
  {
    [Inject] private AreasManager areasManager;
    [Inject] private AreaScanHelper areasScanHelper;
    [Inject] private AreasManager.SceneSettings areasManagerSceneSettings;
    [Inject] private AstarPath astarPath;

    [Inject] private PlayerStateData playerStateData;
    [Inject] private PlayerStateDataMutator playerStateDataMutator;

    private byte[] unlockedAreaData;

    public int LastUnlockedAreaIndex { get; private set; }

    public void Initialize()
    {
      UnlockAreas((int)playerStateData.currentAreaProgress.Value, false);
    }

    public void UnlockAreas(int maxIndex, bool save)
    {
      for (int i = 0; i < areasManager.Areas.Count; i++)
      {
        var area = areasManager.Areas[i];
        if (i <= maxIndex)
        {
          // Uses save false and reveal false, so this call only reparents nodes, records the index
          // and starts a scan; the single save happens after the loop.
          UnlockArea(i, false, false);
        }
        else
        {
          area.Unreveal();
        }
      }

      if (save)
      {
        playerStateDataMutator.SetAreaProgress(maxIndex);
      }
    }

    public void UnlockArea(int index, bool save, bool reveal)
    {
      // Indices at or past the end of the area list are ignored, so no index or scan is recorded
      // for them.
      if (index >= areasManager.Areas.Count)
      { return; }

      var area = areasManager.Areas[index];

      if (reveal)
      {
        area.Reveal();
      }

      // The node sequence is materialized before any node is reparented.
      var nodes = area.GetNodes().ToArray();
      foreach (var node in nodes)
      {
        // Passing true keeps each node's world position while it changes parent.
        node.SetParent(areasManagerSceneSettings.NodesContainer, true);
      }

      LastUnlockedAreaIndex = index;
      areasScanHelper.StartCoroutine(ScanGraphAsync());
    }

    private IEnumerator ScanGraphAsync()
    {
      // A request made while a scan is running is dropped, not queued.
      if (AstarPath.active.isScanning)
      {
        if (Debug.isDebugBuild)
        {
          Debug.Log("Astar path is still scanning, cancel new scan");
        }
        yield break;
      }

      var graphToScan = AstarPath.active.data.pointGraph;
      var scanProgress = AstarPath.active.ScanAsync(graphToScan);

      // Waits one frame per progress step, so the scan is spread over frames.
      foreach (Progress progress in scanProgress)
      {
        yield return null;
      }
    }
  }
}
