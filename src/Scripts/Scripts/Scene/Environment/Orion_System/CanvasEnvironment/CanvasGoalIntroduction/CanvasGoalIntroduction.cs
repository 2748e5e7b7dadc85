/*
 * On Start, adds one goal introduction panel for each tracked goal. The play button switches the
 * game to ON_ANIMATION and, if some entity tutorial is still unseen, shows the tutorial canvas.
 */
using UnityEngine;
using Zenject;

public class CanvasGoalIntroduction : MonoBehaviour {

	// ============== EXTERNAL DEPENDENCIES ====================//

	[Inject] Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;
	[Inject] GameController _gameController;
	// ========================================================//

	// ================== PRIVATE VARIABLES ===================//
	// ========================================================//

	// ================== PUBLIC VARIABLES ====================//
	public GameObject panelGoalIntroductionPrefab;
	public Transform panelGoalIntroductionContainer;
	public GameObject canvasTutorial;
	// ========================================================//

	private void Start() {
		for (int i = 0, iMax = bookKeepingMatchThreeData.goalProgresses.Count; i < iMax; i++) {
			// The prefab must carry a PanelGoalIntro, otherwise SetGoal is called on null.
			var panel = Instantiate(panelGoalIntroductionPrefab, panelGoalIntroductionContainer).GetComponent<PanelGoalIntro>();
			panel.SetGoal(bookKeepingMatchThreeData.goalProgresses[i]);
		}
	}

	public void ClickPlayButton() {
		// The state change happens whether or not the tutorial is shown.
		_gameController.ChangeGameState(GameState.ON_ANIMATION);

		if (bookKeepingMatchThreeData.hasUnseenEntityTutorial) {
			canvasTutorial.SetActive(true);
		}
	}

}
