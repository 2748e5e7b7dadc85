/*
 * Serializable gnome goal: its grid cell and size, always reporting the GNOME goal type.
 */
using System;

[Serializable]
public class GnomeData : IGoalObject {

	public int rowPos;
	public int colPos;
	public int width;
	public int height;

	public GnomeData() {

	}

	/// <summary>
	/// Column comes before row in the arguments.
	/// </summary>
	public GnomeData(int c, int r, int w, int h) {
		colPos = c;
		rowPos = r;
		width = w;
		height = h;
	}
	
	public void SetGnomePosition(int col, int row) {
		colPos = col;
		rowPos = row;
	}
	
	public void SetGnomeSize(int width, int height) {
		this.width = width;
		this.height = height;
	}

    public GoalType goalType {
		get { return GoalType.GNOME; }
		// Ignores assignments; the type is fixed.
		set {}
	}

}
