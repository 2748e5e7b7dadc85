/*
 * Goal panel that shows a goal's icon and either a progress count or a check mark. SetGoalProgress
 * stores the shared GoalProgress and draws it. Receive redraws from that same object, so callers
 * update the object first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoal : MonoBehaviour {

	// ============== EXTERNAL DEPENDENCIES ====================//
	// ========================================================//

	// ================== PRIVATE VARIABLES ===================//
	// ========================================================//

	// ================== PUBLIC VARIABLES ====================//
	public GoalProgress goalProgress { get; private set; }
	public Image imageGoal;
	public Text textProgress;
	public Image imageCheck;
	// ========================================================//

	private void Reset() {
		imageGoal = transform.Find("Goal Icon").GetComponent<Image>();
		textProgress = transform.Find("Text Progress").GetComponent<Text>();
		imageCheck = transform.Find("Check Icon").GetComponent<Image>();
	}

	/// <summary>
	/// Set Goal Panel with Goal Progress
	/// </summary>
	/// <param name="goalProg"></param>
	public void SetGoalProgress(GoalProgress goalProg) {
		goalProgress = goalProg;
		// A null icon keeps whatever sprite the panel already has.
		if(goalProgress.GoalIcon != null) {
			imageGoal.sprite = goalProgress.GoalIcon;
		}
		RefreshUI();
	}

	/// <summary>
	/// Refresh the UI to match with goalProgress
	/// </summary>
	private void RefreshUI() {
		// Nothing to draw before SetGoalProgress has been called.
		if (goalProgress != null) {
			if (goalProgress.IsCompleted) {
				textProgress.enabled = false;
				imageCheck.enabled = true;
			}
			else {
				imageCheck.enabled = false;
				textProgress.enabled = true;
				// The 0 format rounds fractional values, so a progress of 2.6 against 10 reads
				// 3/10.
				textProgress.text = string.Format("{0:0}/{1:0}", goalProgress.progress, goalProgress.Target);
			}
		}
	}

	public void Receive() {
		RefreshUI();
	}
	
}
