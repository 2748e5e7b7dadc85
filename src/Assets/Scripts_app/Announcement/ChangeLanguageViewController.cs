/*
 * Runs the language popup. In Start it adds one row per entry in
 * localizationSystem.languageDataList, then reacts to the buttons. OK passes the pending code in
 * bookKeepingUiData.currentChosenLanguageCode to localizationSystem.SetLanguage. Close discards
 * the pending choice by restoring the saved language and resetting every toggle. Both buttons then
 * pop the current UI state.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Zenject;

[RequireComponent(typeof(ChangeLanguageView))]
public class ChangeLanguageViewController : MonoBehaviour
{
	[Inject] UIEvent _uiEvent;
	[Inject] LocalizationSystem localizationSystem;
	[Inject] PlayerStateDataMutator playerStateDataMutator;
	[Inject] BookKeepingUiData bookKeepingUiData;

	private List<ChangeLanguageLayoutElementViewController> layoutElements;

	private ChangeLanguageView changeLanguageView;

	private void Awake()
	{
		changeLanguageView = GetComponent<ChangeLanguageView>();
		layoutElements = new List<ChangeLanguageLayoutElementViewController>();
	}

	private void Start()
	{
		// Rows are built in Start, after Awake has created the layoutElements list.
		InitLanguageData();
	}

	private void OnEnable()
	{
		changeLanguageView.onCloseButtonClicked += HandleOnCloseButtonClicked;
		changeLanguageView.onOKButtonClicked += HandleOnOkButtonClicked;
	}

	private void OnDisable()
	{
		changeLanguageView.onCloseButtonClicked -= HandleOnCloseButtonClicked;
		changeLanguageView.onOKButtonClicked -= HandleOnOkButtonClicked;
	}


	private void InitLanguageData()
	{
		int loopCount = localizationSystem.languageDataList.Count;
		for (int i = 0; i < loopCount; ++i)
		{
			var layoutElement = changeLanguageView.AddLanguageData(localizationSystem.languageDataList[i]);
			layoutElements.Add(layoutElement);
		}
	}

	private void HandleOnCloseButtonClicked()
	{
		// The pending code is reset to the saved language before the toggles are refreshed, so the
		// data and the toggles agree when the popup closes. For example, if a player picks another
		// row and closes, the saved language's row is on again.
		bookKeepingUiData.currentChosenLanguageCode = playerStateDataMutator.GetSafeCurrentLanguage();
		int loopLayoutElementCount = layoutElements.Count;
		for (int i = 0; i < loopLayoutElementCount; i++)
		{
			layoutElements[i].RefreshToggleToCurrentLanguage();
		}
		_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
	}

	private void HandleOnOkButtonClicked()
	{
		// Applies whatever code the rows last recorded. This is the saved language if no other row
		// was picked since the last reset.
		localizationSystem.SetLanguage(bookKeepingUiData.currentChosenLanguageCode);
		_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
	}
}
