/*
 * Rebuilds a col × row grid of prefab instances under this transform, first destroying all
 * children; both methods are exposed to the inspector through Inspect.
 */
using UnityEngine;
using AdvancedInspector;

public class TutorialGridGenerator : MonoBehaviour
{
	public GameObject gridPrefab;

	public Vector2 centerPosition;

	public Vector2 gridGap;

	public int col = 9;

	public int row = 9;

	[Inspect(10)]
	public void GenerateGrids()
	{
		ClearGrids();

		GameObject grid = null;
		Vector2 uiPosition = Vector2.zero;
		for (int i = 0; i < col; i++)
		{
			for (int j = 0; j < row; j++)
			{
				grid = Instantiate(gridPrefab) as GameObject;
				grid.transform.SetParent(transform);
				// Centred on x: with col 9, gridGap.x 10 and centerPosition.x 0, x runs from -40
				// to 40.
				uiPosition.x = centerPosition.x - gridGap.x * (col - 1) / 2 + gridGap.x * i;
				// Starts half the total height above centerPosition.y and steps by gridGap.y, so
				// only a negative gap gives rows centred on it.
				uiPosition.y = centerPosition.y + Mathf.Abs(gridGap.y * (row - 1) / 2) + gridGap.y * j;
				grid.transform.position = uiPosition;
			}
		}
	}

	[Inspect(11)]
	public void ClearGrids()
	{
		transform.DestroyChildren();
	}
}
