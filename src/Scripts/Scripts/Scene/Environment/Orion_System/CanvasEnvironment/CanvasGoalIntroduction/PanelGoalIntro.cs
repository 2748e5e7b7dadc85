/*
 * Goal introduction row: fills in the icon, when one is set, and the goal's description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoalIntro : MonoBehaviour {

	GoalProgress _goal;

	public Image iconGoal;
	public Text textGoal;

	public void SetGoal(GoalProgress goal) {
		_goal = goal;
		if (_goal.GoalIcon != null) {
			iconGoal.sprite = _goal.GoalIcon;
		}

		textGoal.text = _goal.GetGoalDescription();
	}
}
