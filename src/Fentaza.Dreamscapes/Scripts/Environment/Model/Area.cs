/*
 * Holds an area's child transforms and NPC data, filling unset references by looking up children
 * by name. Awake resolves nodes, spawn point and camera point; addons and layers resolve lazily on
 * first access. Reveal and Unreveal tint every active child sprite.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Assets.UltimateIsometricToolkit.Scripts.Core;
using SRF;
using Fentaza.Dreamscapes.Environment.UI;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
public class Area : MonoBehaviour
{
  [SerializeField] private Transform nodesContainer;
  [SerializeField] private Transform addonsContainer;
  [SerializeField] private IsoTransform playerSpawnPoint;
  [SerializeField] private Transform cameraFocusPoint;
  [SerializeField] private List<NpcsQuestManager.NpcData> npcDatas;

  public Transform AddonsContainer
  {
    get
    {
      // If no child of this name exists, one is created and parented here, so this never returns
      // null.
      if (addonsContainer == null)
      { addonsContainer = transform.Find("AddonsContainer"); }

      if (addonsContainer == null)
      {
        addonsContainer = new GameObject("AddonsContainer").transform;
        addonsContainer.SetParent(transform);
      }

      return addonsContainer;
    }
  }

  private Transform layersContainer;
  public Transform LayersContainer
  {
    get
    {
      // Unlike AddonsContainer, nothing is created, so this is null without such a child.
      if (layersContainer == null)
      { layersContainer = transform.Find("LayersContainer"); }

      return layersContainer;
    }
  }
  public IsoTransform PlayerSpawnPoint => playerSpawnPoint;
  public Transform CameraFocusPoint => cameraFocusPoint;
  public List<NpcsQuestManager.NpcData> NpcDatas => npcDatas;

  public NpcsQuestManager.NpcData GetNpcData(GameConstants.NpcId id)
  {
    // A missing id yields null; with duplicate ids the first match wins.
    if (!NpcDatas.Exists(x => x.Id == id))
    {
      return null;
    }

    return NpcDatas.Find(x => x.Id == id);
  }

  public void Reveal()
  {
    // Full white shows sprites unchanged, while Unreveal halves RGB to grey, keeping alpha at 1.
    foreach (var mesh in gameObject.GetComponentsInChildren<SpriteRenderer>())
    { mesh.color = new Color(1f, 1f, 1f, 1f); }
  }

  public void Unreveal()
  {
    foreach (var mesh in gameObject.GetComponentsInChildren<SpriteRenderer>())
    { mesh.color = new Color(0.5f, 0.5f, 0.5f, 1f); }
  }

  public IEnumerable<Transform> GetNodes(){
    // Relies on Awake having resolved nodesContainer.
    return nodesContainer.GetChildren ();
  }

  private void Awake()
  {
    // Only fields left empty in the Inspector are looked up.
    if (nodesContainer == null)
    { nodesContainer = transform.Find("NodesContainer"); }

    if (playerSpawnPoint == null)
    {
      var spawnPoint = transform.Find("SpawnPoint");
      if (spawnPoint != null)
      { playerSpawnPoint = spawnPoint.GetComponent<IsoTransform>(); }
    }

    if (cameraFocusPoint == null)
    { cameraFocusPoint = transform.Find("CameraPoint"); }
  }
}
}
