/*
 * Shows the pre-level booster loadout dialog and starts a level with the boosters the player
 * ticked. Open fills in the level name, shows the loadout panel and enables the canvas. When a
 * gameplay UI state manager exists, Open also hooks the back button and marks the booster dialog
 * as the current modal; Close undoes those hooks, loads the loading screen toward the environment
 * scene and hides the canvas. ClickPlayButton runs the one-shot play callbacks, gathers boosters
 * from the toggles that are on, fires the play signal and loads gameplay.
 * OpenPanelNotEnoughBooster swaps the loadout panel for the not-enough-booster panel on the same
 * canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;

public class CanvasLoadoutBooster : MonoBehaviour {

	// ============== EXTERNAL DEPENDENCIES ====================//
	[Inject] ZenjectSceneLoader _sceneLoader;
	/// <summary>
	/// Optional binding, so it can be null here and every use below is guarded.
	/// </summary>
	[InjectOptional] GameplayUIStateManager _gameplayUIStateManager;

	[Inject] PlayerBoosterDataMutator playerBoosterDataMutator;
	[Inject] PlayerPlayMatchThreeSignal playerPlayMatchThreeSignal;
	// ========================================================//

	// ================== PRIVATE VARIABLES ===================//
	Canvas _canvas;

	LevelData _levelData;
	/// <summary>
	/// Assigned only by the TextAsset overload of Open; while it is null, ClickPlayButton neither
	/// fires the signal nor loads gameplay.
	/// </summary>
	LevelContentData levelContentData;
	// ========================================================//

	// ================== PUBLIC VARIABLES ====================//
	public GameObject panelLoadout;
	public Text textLevelName;
	/// <summary>
	/// Matched by index with boosterData: if toggle i is on, boosterData[i] is added.
	/// </summary>
	public ToggleBooster[] toggleBoosters;
	public List<BoosterData> boosterData;
	public PanelNotEnoughBooster panelNotEnoughBooster;

	public UnityEvent eventOnPlayClick;
	// ========================================================//

	private void Reset() {
		textLevelName = transform.Find("Panel Container/Panel Level/Text Level Name").GetComponent<Text>();
	}

	private void Awake() {
		_canvas = GetComponent<Canvas>();
	}

	public void Open(TextAsset levelTextAsset, UnityAction onPlayClicked = null) {
		_levelData = LevelDataContainer.GetLevelData(levelTextAsset);
		levelContentData = new LevelContentData(levelTextAsset.name, levelTextAsset.text);
		Open(_levelData, onPlayClicked);
	}

	public void Open(LevelData levelData, UnityAction onPlayClicked = null) {
		_levelData = levelData;
		textLevelName.text = _levelData.LevelName;

		panelLoadout.SetActive(true);
		panelNotEnoughBooster.gameObject.SetActive(false);
		_canvas.enabled = true;

		if (_gameplayUIStateManager != null) {
			_gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);
			_gameplayUIStateManager.currentModal = GameModal.DIALOG_BOOSTER_CHOOSE;
		}

		if (onPlayClicked != null) {
			eventOnPlayClick.AddListener(onPlayClicked);
		}
	}

	public void ClickPlayButton() {
		if(eventOnPlayClick != null) {
			eventOnPlayClick.Invoke();
			// Listeners are cleared after invoking, so a callback passed to Open fires on one
			// click only.
			eventOnPlayClick.RemoveAllListeners();
		}

		List<BoosterData> boosterToPlay = new List<BoosterData>();
		for (int i = 0, iMax = toggleBoosters.Length; i < iMax; i++) {
			if (toggleBoosters[i].GetComponent<Toggle>().isOn) {
				boosterToPlay.Add(boosterData[i]);
			}
		}
		
		// The play callbacks and the booster collection above still run when level content is
		// missing.
		if (levelContentData != null) {
			playerPlayMatchThreeSignal.Fire(levelContentData, boosterToPlay, string.Empty);
			SceneLoaderWrapper.LoadGameplay(_sceneLoader);
		}
	}

	public void Refresh() {
		for (int i = 0, iMax = toggleBoosters.Length; i < iMax; i++) {
			toggleBoosters[i].Refresh();
		}
	}

	public void Close() {
		if (_gameplayUIStateManager != null) {
			_gameplayUIStateManager.OnBackButtonEvent.RemoveListener(OnBackButtonPressed);
			_gameplayUIStateManager.currentModal = GameModal.NONE;
		}
		SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", _sceneLoader);
		_canvas.enabled = false;
	}

	public void OpenPanelNotEnoughBooster(Sprite boosterSprite, int cost, BoosterType boosterType, UnityAction onCloseEvent = null) {
		panelLoadout.SetActive(false);

		_canvas.enabled = true;
		panelNotEnoughBooster.gameObject.SetActive(true);
		panelNotEnoughBooster.SetBooster(boosterSprite, cost, boosterType, onCloseEvent);
	}

	void OnBackButtonPressed() {
		Close();
	}



}
