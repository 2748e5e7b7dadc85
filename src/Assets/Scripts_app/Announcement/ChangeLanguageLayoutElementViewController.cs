/*
 * Links one language row to the shared bookkeeping data. When the row's toggle turns on, the row's
 * language code is written to bookKeepingUiData.currentChosenLanguageCode as the pending choice.
 * RefreshToggleToCurrentLanguage sets the toggle from the player's saved language, so
 * SetLanguageData must run first to supply languageData.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;
using Fentaza.Dreamscapes;

[RequireComponent(typeof(ChangeLanguageLayoutElementView))]
public class ChangeLanguageLayoutElementViewController : MonoBehaviour
{
	[Inject] PlayerStateDataMutator playerStateDataMutator;
	[Inject] BookKeepingUiData bookKeepingUiData;

	private ChangeLanguageLayoutElementView changeLanguageLayoutElementView;
	private LanguageData languageData;

	private void Awake()
	{
		changeLanguageLayoutElementView = GetComponent<ChangeLanguageLayoutElementView>();
	}

	private void OnEnable()
	{
		changeLanguageLayoutElementView.onToggleLanguageValueChanged += HandleOnToggleLanguageValueChanged;
	}

	private void Disable()
	{
		changeLanguageLayoutElementView.onToggleLanguageValueChanged -= HandleOnToggleLanguageValueChanged;
	}

	private void HandleOnToggleLanguageValueChanged(bool value)
	{
		// Don't trigger code if : 
		// Toggle turning off
		// Reference languageData of toggle is null
		if (!value)
			return;
		if (languageData == null)
			return;

		// This only records a pending choice; nothing here applies the language.
		bookKeepingUiData.currentChosenLanguageCode = languageData.languageCode;
	}

	public void SetToggleOn(bool value)
	{
		changeLanguageLayoutElementView.SetToggleOn(value);
	}

	public void RefreshToggleToCurrentLanguage()
	{
		// A NullReferenceException is thrown here if SetLanguageData has not yet supplied
		// languageData.
		bool state = playerStateDataMutator.GetSafeCurrentLanguage().Equals(languageData.languageCode);
		SetToggleOn(state);
	}

	public void SetLanguageData(LanguageData languageData)
	{
		// languageData is stored before the refresh. If turning the toggle on raises the view's
		// event, the null guard in the handler then passes and the row's code is recorded.
		this.languageData = languageData;
		changeLanguageLayoutElementView.SetLanguageData(languageData);

		RefreshToggleToCurrentLanguage();
	}

	public void SetToggleGroup(ToggleGroup toggleGroup)
	{
		changeLanguageLayoutElementView.SetToggleGroup(toggleGroup);
	}
}
