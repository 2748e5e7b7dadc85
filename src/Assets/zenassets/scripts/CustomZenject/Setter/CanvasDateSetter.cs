/*
 * Screen that picks the announcement date source on the injected AnnouncementDateData. Start sets
 * the type to CUSTOM and the toggles switch it. Submit parses the three input fields into the
 * custom date, then loads the disclaimer scene. Listeners are added in OnEnable and removed in
 * OnDisable, so re-enabling never registers them twice.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class CanvasDateSetter : MonoBehaviour, IResetAble
{
	[Inject] private AnnouncementDateData announcementDateData;

	public InputField inputFieldDate;
	public InputField inputFieldMonth;
	public InputField inputFieldYear;
	public Toggle toggleServer;
	public Toggle toggleCustom;
	public Button buttonSubmit;
	public Text textErrorMessage;

	public void Reset()
	{
	}

	void Start()
	{
		// CUSTOM is the starting source until one of the toggles changes it.
		announcementDateData.announcementDateType = AnnouncementDateType.CUSTOM;
	}

	void OnEnable()
	{
		toggleServer.onValueChanged.AddListener(HandleToggleServerValueChanged);
		toggleCustom.onValueChanged.AddListener(HandleToggleCustomValueChanged);
		buttonSubmit.onClick.AddListener(HandleButtonSubmitClicked);
	}

	void OnDisable()
	{
		toggleServer.onValueChanged.RemoveListener(HandleToggleServerValueChanged);
		toggleCustom.onValueChanged.RemoveListener (HandleToggleCustomValueChanged);
		buttonSubmit.onClick.RemoveListener(HandleButtonSubmitClicked);
	}

	void HandleToggleServerValueChanged (bool isOn)
	{
		// The fields are locked while the server source is on. Turning it off unlocks them but
		// leaves the type alone; only the custom toggle sets CUSTOM.
		inputFieldDate.interactable = !isOn;
		inputFieldMonth.interactable = !isOn;
		inputFieldYear.interactable = !isOn;
		if (isOn) 
		{
			announcementDateData.announcementDateType = AnnouncementDateType.REMOTE;
		}
	}

	void HandleToggleCustomValueChanged (bool isOn)
	{
		if (isOn) 
		{
			announcementDateData.announcementDateType = AnnouncementDateType.CUSTOM;
		}
	}

	void HandleButtonSubmitClicked()
	{
		if (announcementDateData.announcementDateType == AnnouncementDateType.CUSTOM) 
		{
			// Builds a year-month-day string from the three fields, which DateTime.TryParse then
			// reads using the current culture.
			var dateString = string.Format ("{0}-{1}-{2}", inputFieldYear.text, inputFieldMonth.text, inputFieldDate.text);
			DateTime dateValue;
			if (DateTime.TryParse (dateString, out dateValue)) 
			{
				announcementDateData.announcementCustomDate = dateValue;
			} 
			else 
			{
				// On failure the error text is shown and the scene is not loaded, and the
				// previously stored custom date is kept.
				textErrorMessage.text = "Invalid Input Date";
				return;
			}
		}

		// REMOTE reaches this line with no input check. CUSTOM reaches it only after a successful
		// parse.
		SceneManager.LoadScene ("01-Disclaimer");
	}
}
