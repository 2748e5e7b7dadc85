/*
 * Builds the playable areas when the scene starts. Initialize clears the list and instantiates
 * every configured area prefab under the areas container, with its addons under that area's addons
 * container. It then has AreaLockController unlock areas by saved progress and finally puts the
 * player and camera at the last unlocked area. The order is required: unlocking reads Areas, and
 * the spawn and camera steps read LastUnlockedAreaIndex, which unlocking sets. AreaLockController
 * depends on this class too, so both are wired by field injection.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes.Environment.UI;
using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class AreasManager
  {
    [Inject] private AreaLockController areaLockController;
    [Inject] private PlayerMovementController playerMovementController;
    [Inject] private NewCinematicsController cinematicsController;
    [Inject] private DiContainer diContainer;
    private readonly DataSettings dataSettings;
    private readonly SceneSettings sceneSettings;
    private readonly List<Area> areas = new List<Area>();

    public AreasManager(DataSettings dataSettings, SceneSettings sceneSettings)
    {
      this.dataSettings = dataSettings;
      this.sceneSettings = sceneSettings;
    }

    public AreaLockController AreaLockController => areaLockController;
    public List<Area> Areas => areas;

    public void Initialize()
    {
      // Clearing keeps a repeated Initialize from appending a second copy of every area to the
      // list.
      areas.Clear();
      SetupHierarchy();
      SetupAreaLock();
      MovePlayerToSpawnPoint();
      MoveCameraToFocusPoint();
    }

    /// <summary>
    /// GetComponentsInChildren without arguments skips inactive objects, so decorations under
    /// hidden objects are not returned.
    /// </summary>
    public List<DecorationObject> GetDecorationObjects() { return sceneSettings.AreasContainer.GetComponentsInChildren<DecorationObject>().ToList(); }
    
    public void MovePlayerToSpawnPoint()
    {
      // The index comes from the last UnlockArea call, so it always points at an area that exists
      // in the list.
      var area = areas[areaLockController.LastUnlockedAreaIndex];
      if (area.PlayerSpawnPoint == null)
      {
        Debug.Log($"No SpawnPoint found for {area}");
        return;
      }

      playerMovementController.TeleportTo(area.PlayerSpawnPoint.Position);
    }

    public void MoveCameraToFocusPoint()
    {
      var area = areas[areaLockController.LastUnlockedAreaIndex];
      if (area.CameraFocusPoint == null)
      {
        Debug.Log($"No CameraFocusPoint found for {area}");
        return;
      }

      cinematicsController.MoveCameraTo(area.CameraFocusPoint, 0f, null);
    }

    /// <summary>
    /// Uses the same index as the spawn and camera methods.
    /// </summary>
    public Area GetLastUnlockedArea() { return Areas[areaLockController.LastUnlockedAreaIndex]; }

    private void SetupHierarchy()
    {
      var areaDatas = dataSettings.AreaModel.AreaDatas;
      for (int i = 0; i < areaDatas.Count; i++)
      {
        var data = areaDatas[i];

        // The list order follows AreaDatas, and that order is the index space used by the area
        // progress value.
        var areaObject = Object.Instantiate(data.Area, sceneSettings.AreasContainer);
        areas.Add(areaObject);

        for (var j = 0; j < data.Addons.Count; j++)
        {
          Object.Instantiate(data.Addons[j], areaObject.AddonsContainer);
        }
      }
    }

    private void SetupAreaLock() { areaLockController.Initialize(); }
    
    [System.Serializable]
    public class DataSettings
    {
      [SerializeField, AdvancedInspector.Expandable(false)] private AreaModel areaModel;

      public AreaModel AreaModel => areaModel;
    }

    [System.Serializable]
    public class SceneSettings
    {
      [SerializeField] private Transform areasContainer;
      [SerializeField] private Transform nodesContainer;

      public Transform AreasContainer => areasContainer;
      public Transform NodesContainer => nodesContainer;
    }
  }
}
