/*
 * The language-selection popup. It raises events for its close and OK buttons and builds one row
 * per language under layoutElementContainer. All rows share toggleLanguageGroup, so only one row
 * can be on at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChangeLanguageView : PrefabBasedMono
{
    /// <summary>
    /// Rows are created through the DI container so that the [Inject] fields on each row's
    /// controller are filled in.
    /// </summary>
    [Inject] DiContainer container;

	public event Action onCloseButtonClicked;
	public event Action onOKButtonClicked;

	public Button buttonClose;
	// OK button is for applying chosen language, that's not applied yet
	public Button buttonOK;
	public GameObject changeLanguageLayoutElementPrefab;
	public Transform layoutElementContainer;
    public ToggleGroup toggleLanguageGroup;

    public override void Reset()
    {
        
    }

	private void Awake()
	{
		// Falls back to a ToggleGroup on the same GameObject when none was assigned.
		if (toggleLanguageGroup == null)
		{
			toggleLanguageGroup = GetComponent<ToggleGroup>();
		}
	}

	private void OnEnable()
	{
		buttonClose.onClick.AddListener(HandleOnCloseButtonClicked);
		buttonOK.onClick.AddListener(HandleOnOKButtonClicked);
	}

	private void OnDisable()
	{
		buttonClose.onClick.RemoveListener(HandleOnCloseButtonClicked);
		buttonOK.onClick.RemoveListener(HandleOnOKButtonClicked);
	}

	private void HandleOnCloseButtonClicked()
	{
		if (onCloseButtonClicked != null)
		{
			onCloseButtonClicked();
		}
	}

	private void HandleOnOKButtonClicked()
	{
		if (onOKButtonClicked != null)
		{
			onOKButtonClicked();
		}
	}

	public ChangeLanguageLayoutElementViewController AddLanguageData(LanguageData languageData)
	{
		ChangeLanguageLayoutElementViewController layoutElement = container.InstantiatePrefab(changeLanguageLayoutElementPrefab).GetComponent<ChangeLanguageLayoutElementViewController>();
		// The group is attached before SetLanguageData refreshes the toggle. When the matching row
		// turns on, the group then switches off any other row that is on.
		layoutElement.SetToggleGroup(toggleLanguageGroup);
		layoutElement.SetLanguageData(languageData);
		// Passing false keeps the prefab's local layout values instead of preserving its world
		// position under the new parent.
		layoutElement.transform.SetParent(layoutElementContainer, false);

		return layoutElement;
	}
}
