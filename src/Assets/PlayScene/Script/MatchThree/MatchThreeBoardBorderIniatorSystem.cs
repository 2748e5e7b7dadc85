// Draws the board outline (borders, outer and inner corners) on every grid once the board is built (ON_START).
using System;
using Zenject;

public class MatchThreeBoardBorderIniatorSystem : IInitializable, IDisposable
{
    [Inject] private MatchThreeBoard _board;
    [Inject] private GameStateSignal _gameStateAfterSignal;

    public void Initialize()
    {
        _gameStateAfterSignal.Listen(HandleGameStateChanged);
    }

    public void Dispose()
    {
        _gameStateAfterSignal.Unlisten(HandleGameStateChanged);
    }

    private void HandleGameStateChanged(GameState newGameState)
    {
        if (newGameState == GameState.ON_START)
            AssignBorders();
    }

    /// <summary>
    /// Out-of-range cells count as gaps, so cells on the board's outer edge get a border on that
    /// side. Null grids and None grids count as gaps too.
    /// </summary>
    private bool IsBoardCell(int column, int row)
    {
        // Columns may differ in length, so the row bound is checked against the column being asked
        // about.
        if (column < 0 || column >= _board.Count || row < 0 || row >= _board[column].Count)
            return false;
        var grid = _board[column][row];
        return grid != null && !grid.IsNone();
    }

    // Row 0 is the top row.
    public void AssignBorders()
    {
        for (int c = 0; c < _board.Count; c++)
        {
            for (int r = 0; r < _board[c].Count; r++)
            {
                var grid = _board[c][r];
                if (grid == null)
                    continue;
                // Grids without a GridBorder component are skipped entirely.
                var border = grid.GetComponent<GridBorder>();
                if (border == null)
                    continue;

                // Row 0 is the top, so r - 1 is the cell above and r + 1 the cell below.
                bool top = IsBoardCell(c, r - 1), bottom = IsBoardCell(c, r + 1);
                bool left = IsBoardCell(c - 1, r), right = IsBoardCell(c + 1, r);

                // A None grid draws a border on each side that touches a board cell, which
                // outlines holes from the inside.
                if (grid.IsNone())
                {
                    border.AssignBorder(top, bottom, left, right);
                    border.AssignInnerBorder(top, bottom, left, right);
                    continue;
                }

                // A board cell draws a border on each side facing a gap. An outer corner needs
                // both adjacent sides open: the top-left cell of a rectangle has top and left
                // open, so it gets the top-left edge.
                border.AssignBorder(!top, !bottom, !left, !right);
                border.AssignEdge(!top && !left, !top && !right, !bottom && !left, !bottom && !right);
                // The four diagonal gaps are passed first (top-left, top-right, bottom-left,
                // bottom-right), then the four side gaps (top, bottom, left, right).
                border.AssignInnerEdge(
                    !IsBoardCell(c - 1, r - 1), !IsBoardCell(c + 1, r - 1),
                    !IsBoardCell(c - 1, r + 1), !IsBoardCell(c + 1, r + 1),
                    !top, !bottom, !left, !right);
            }
        }
    }
}
