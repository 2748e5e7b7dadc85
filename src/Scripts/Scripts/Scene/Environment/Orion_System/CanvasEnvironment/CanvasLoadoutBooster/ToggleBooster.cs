/*
 * Toggle for one booster in the loadout, showing its icon and how many the player owns. Turning it
 * on while none are owned turns it back off and, when a panel is linked, opens the
 * not-enough-booster panel for this booster. The listener is added in Start after the first
 * Refresh and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Fentaza.Dreamscapes;

public class ToggleBooster : MonoBehaviour {

	// ==================== EXTERNAL DEPENDENCIES ========================//
	[Inject] GameEconomyConfig gameEconomyConfig;
	[Inject] PlayerBoosterDataMutator playerBoosterDataMutator;
	// ===================================================================//

	// ======================== PRIVATE VARIABLE =========================//
	Toggle _toggle;
	// ===================================================================//

	// ======================== PUBLIC VARIABLE ==========================//
	public BoosterData boosterData;
	public Image boosterIcon;
	public Text textAmount;
	public PanelNotEnoughBooster panelNotEnoughBooster;
	// ===================================================================//

	private void Reset() {
		boosterIcon = transform.Find("Background/Booster Icon").GetComponent<Image>();
		textAmount = transform.Find("Panel Amount/Text Amount").GetComponent<Text>();
	}

	private void Awake() {
		_toggle = GetComponent<Toggle>();
	}

	private void Start() {
		Refresh();
		_toggle.onValueChanged.AddListener(OnToggleValueChange);
	}

	public void Refresh() {
		boosterIcon.sprite = boosterData.boosterIcon;
		
		textAmount.text = playerBoosterDataMutator.GetBoosterAmount(boosterData.boosterType).ToString();
		
	}

	private void OnDestroy() {
		_toggle.onValueChanged.RemoveListener(OnToggleValueChange);
	}

	private void OnToggleValueChange(bool isOn) {
		if(isOn && playerBoosterDataMutator.GetBoosterAmount(boosterData.boosterType) <= 0) {
			// Setting isOn raises onValueChanged again with false, which this handler ignores.
			_toggle.isOn = false;
			if (panelNotEnoughBooster != null) {
				panelNotEnoughBooster.gameObject.SetActive(true);
				// Refresh is handed to the panel as its callback, letting it redraw this toggle's
				// amount.
				panelNotEnoughBooster.SetBooster(boosterData, Refresh);
				panelNotEnoughBooster.panelBoosterContainer.SetActive(false);
			}
		}
	}
}
