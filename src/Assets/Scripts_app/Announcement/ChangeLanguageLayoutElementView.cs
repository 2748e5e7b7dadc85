/*
 * One row of the language picker, holding a toggle, a flag icon, a language name and two panels
 * that mark the row as selected or not. Each change of the toggle is forwarded to listeners
 * through onToggleLanguageValueChanged, and the active and inactive panels are then swapped to
 * match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChangeLanguageLayoutElementView : PrefabBasedMono
{
	public event Action<bool> onToggleLanguageValueChanged;

	public Toggle toggleLanguage;
	public Image imageLanguageIcon;
	public Text textLanguageName;
	public GameObject activePanel;
	public GameObject inactivePanel;
    
    public override void Reset()
    {
        
    }

	private void Awake()
	{
		// Falls back to a Toggle on the same GameObject when none was assigned in the inspector.
		if (toggleLanguage == null)
		{
			toggleLanguage = GetComponent<Toggle>();
		}
	}

	private void OnEnable()
	{
		toggleLanguage.onValueChanged.AddListener(HandleOnToggleLanguageValueChanged);
	}

	private void OnDisable()
	{
		// Clears every listener on the toggle's onValueChanged, not only the one added in
		// OnEnable.
		toggleLanguage.onValueChanged.RemoveAllListeners();
	}

	private void HandleOnToggleLanguageValueChanged(bool value)
	{
		if (onToggleLanguageValueChanged != null)
		{
			onToggleLanguageValueChanged(value);
		}
		// Exactly one of the two panels is shown: true shows activePanel, false shows
		// inactivePanel.
		activePanel.SetActive(value);
		inactivePanel.SetActive(!value);
	}

	public void SetToggleOn(bool value)
	{
		toggleLanguage.isOn = value;
	}

	public void SetLanguageData(LanguageData languageData)
	{
		imageLanguageIcon.sprite = languageData.languageIcon;
		textLanguageName.text = languageData.LanguageName;
	}

	public void SetToggleGroup(ToggleGroup toggleGroup)
	{
		toggleLanguage.group = toggleGroup;
	}
}
