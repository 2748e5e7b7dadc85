// A progress bar (levels done out of the event's levels) with a marker for each reward checkpoint.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GUIProgressBarWithCheckPoints : MonoBehaviour
{
    [Inject] private DiContainer _container;

    public Slider slider;
    public GUICheckPointProgress checkPointPrefab;
    public Transform checkPointContainer;

    private readonly List<GUICheckPointProgress> checkPoints = new List<GUICheckPointProgress>();
    /// <summary>
    /// Matched to checkPoints by index, and SetValue reads both lists in the same order.
    /// </summary>
    private List<CheckPointViewData> checkPointDatas = new List<CheckPointViewData>();
    /// <summary>
    /// Used both as the slider's maximum and as the total that each marker is placed against.
    /// </summary>
    private int maxProgress;

    public void SetData(ProgressCheckPointViewData data)
    {
        if (data == null)
            return;

        maxProgress = data.MaxProgress;
        checkPointDatas = data.CheckPoints ?? new List<CheckPointViewData>();

        // The old markers are destroyed before new ones are made, so calling SetData again does
        // not stack markers.
        foreach (var checkPoint in checkPoints)
        {
            if (checkPoint != null)
                Destroy(checkPoint.gameObject);
        }
        checkPoints.Clear();

        if (checkPointPrefab != null)
        {
            Transform parent = checkPointContainer != null ? checkPointContainer : transform;
            foreach (var checkPointData in checkPointDatas)
            {
                // Creating the marker through the DI container injects its dependencies. A plain
                // Instantiate is used only when no container was injected.
                GameObject instance = _container != null
                    ? _container.InstantiatePrefab(checkPointPrefab.gameObject, parent)
                    : Instantiate(checkPointPrefab.gameObject, parent);
                var checkPoint = instance.GetComponent<GUICheckPointProgress>();
                checkPoint.SetProgress(checkPointData.level, maxProgress);
                checkPoints.Add(checkPoint);
            }
        }

        // Applied after the markers exist, so each one gets its completion state right away.
        SetValue(data.CurrentProgress);
    }

    // value: levels done (may be fractional while animating).
    public void SetValue(float value)
    {
        if (slider != null)
        {
            slider.minValue = 0f;
            // The Max keeps the range non-empty when maxProgress is 0: 0 levels gives a slider
            // from 0 to 1.
            slider.maxValue = Mathf.Max(1, maxProgress);
            slider.value = value;
        }

        // Bounded by both counts, because no markers are made when the prefab is missing.
        for (int i = 0; i < checkPoints.Count && i < checkPointDatas.Count; i++)
        {
            if (checkPoints[i] != null)
                checkPoints[i].SetComplete(checkPointDatas[i].completed || value >= checkPointDatas[i].level);
        }
    }
}
