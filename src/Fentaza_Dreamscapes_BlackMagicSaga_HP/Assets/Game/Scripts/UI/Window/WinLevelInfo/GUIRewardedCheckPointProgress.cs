/*
 * Extends a checkpoint progress marker with a progress label, an incomplete marker, a toggle that
 * opens an info panel and a list of reward entries. The toggle listener is attached only while the
 * object is enabled. Each optional reference is null-checked, so unassigned parts are simply
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenject;

public class GUIRewardedCheckPointProgress : GUICheckPointProgress
{
    [Inject]
    private DiContainer _container;

    [Header("Win Level Gown Layout Element")]
    public GameObject incompleteObject;
    public Text textProgress;
    public Toggle toggleOpenInfo;
    public GameObject infoPanel;
    public AnimatorOnOff infoPanelAnimator;
    public GameObject rewardLayoutElementPrefab;
    public Transform rewardContainer;

    public override void Reset()
    {
    }
    void OnEnable()
    {
        if (toggleOpenInfo != null)
        {
            toggleOpenInfo.onValueChanged.AddListener(HandleToggleOpenInfoValueChanged);
        }
    }
    void OnDisable()
    {
        if (toggleOpenInfo != null)
        {
            toggleOpenInfo.onValueChanged.RemoveListener(HandleToggleOpenInfoValueChanged);
        }
    }
    /// <summary>
    /// Turning the toggle on activates the panel and then animates it in. Turning it off only calls
    /// Animate(false) and does not deactivate the panel here.
    /// </summary>
    void HandleToggleOpenInfoValueChanged(bool enabled)
    {
        if (enabled)
        {
            if (infoPanel != null)
            {
                infoPanel.SetActive(true);
            }
        }
		if (infoPanelAnimator != null) {
			infoPanelAnimator.Animate (enabled);
		}
    }
	public override void SetProgress(int progress, int maxProgress)
	{
		base.SetProgress (progress, maxProgress);
        if (textProgress != null)
        {
            // Only the current value is shown, not the maximum.
            textProgress.text = progress.ToString();
        }
	}
	public override void SetComplete(bool complete)
	{
		base.SetComplete (complete);
        if (incompleteObject != null)
        {
            incompleteObject.SetActive(!complete);
        }
	}
    /// <summary>
    /// currValue comes from the base class. With currValue 5, a win count of 5 or more marks the
    /// checkpoint complete, while 4.9 does not.
    /// </summary>
    public void SetCompleteByValue(float currWinCount)
    {
        SetComplete(currWinCount >= currValue);
    }
	/// <summary>
	/// Toggles that share one ToggleGroup let only one info panel toggle be on at a time.
	/// </summary>
	public void SetToggleGroupInfo(ToggleGroup toggleGroup)
	{
        if (toggleOpenInfo != null)
        {
            toggleOpenInfo.group = toggleGroup;
        }
	}
    /// <summary>
    /// Old entries are destroyed before the null check, so passing null empties the list. When the
    /// prefab or the container is missing, nothing changes.
    /// </summary>
    public void SetRewardData(List<IRewardViewData> rewardDataList)
    {
        if (rewardLayoutElementPrefab == null || rewardContainer == null)
        {
            return;
        }

        rewardContainer.DestroyChildren();
        if (rewardDataList == null)
        {
            return;
        }

        int size = rewardDataList.Count;
        for (int i = 0; i < size; i++)
        {
            // Instantiating through the container injects each entry's dependencies before
            // SetReward runs.
            var element = _container.InstantiatePrefab(rewardLayoutElementPrefab, rewardContainer).GetComponent<DayCompleteRewardViewController>();
            element.SetReward(rewardDataList[i]);
		}
	}
}
