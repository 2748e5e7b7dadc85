// The match-three board settings: current level, board geometry, input mechanic, flip pairs, layer masks and timings.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;

/// <summary>
/// Each deal row needs named children (Rewards, Price, Buy), and a buy grants the rewards and opens
/// the reward window; all of it works on the deal objects held in BookKeepingDailyDealData.
/// </summary>
[CreateAssetMenu(fileName = "MatchThreeSetting", menuName = "Match 3/Match Three Setting")]
public class MatchThreeSetting : ScriptableObject
{
    /// <summary>
    /// Not saved with the asset: SetLevelData fills it at runtime, and until then Column and Row
    /// read 0.
    /// </summary>
    [System.NonSerialized]
    public LevelData levelData;

    [Header("Board")]
    public Vector2 centerPosition = Vector2.zero;
    /// <summary>
    /// With a negative y step each next row lies lower in the world, so row 0 is the top row.
    /// </summary>
    public Vector2 tileGap = new Vector2(1f, -1f);
    public float spawnGap = 1f;
    public Vector2 minScreenBound = new Vector2(-6f, -10f);
    public Vector2 maxScreenBound = new Vector2(6f, 10f);

    [Header("Input")]
    public MechanicType mechanicType = MechanicType.SWAP;
    public int minFlip = 2;
    public int maxFlip = 2;
    public bool mustFlipToMax;
    public List<FlipPair> flipPairs = new List<FlipPair>();

    [Header("Layers")]
    public LayerMask tileLayerMask;
    public LayerMask gridMask;
    public LayerMask blockerMask;

    [Header("Tile movement")]
    public float tileSpeed = 10f;
    public float tileAcceleration = 40f;
    public float maxSpeed = 20f;
    public float gatherAnimationDuration = 0.3f;
    public float gatherAnimationInitalDelay = 0.1f;

    [Header("Explosions")]
    public float explodeDelay = 0.05f;
    public float forceExplosionAnimationDelay = 0.05f;
    public float forceExplosionAnimationDuration = 0.3f;
    public float maxExplosionForceMagnitude = 0.5f;

    [Header("Sugar rush")]
    [Range(0f, 1f)]
    public float bonusExplosionLevelTwoPercentage = 0.3f;
    public float spawnBonusExplosionDelay = 0.1f;
    public float sugarRushExplodeDelay = 0.2f;

    [Header("Reshuffle")]
    public float reshuffleInitialDelay = 0.5f;
    public float reshuffleShrinkDelay = 0.05f;
    public float reshuffleShrinkAnimationDuration = 0.25f;
    public float reshuffleAdditionDelay = 0.3f;

    [Header("Rule limit UI")]
    public int ruleLimitToShowRemainingMoveUI = 5;
    public float remainingMoveShowDelay = 0.5f;
    public float ruleLimitDelay = 0.05f;
    public float ruleLimitMoveSpeed = 1f;
    public float maxRulePopAnimationSpeed = 3f;

    /// <summary>
    /// Both read 0 while no level data is set; the position methods still run then, and column 0
    /// maps to half a gap off centerPosition because (0 - 1) / 2 = -0.5.
    /// </summary>
    public int Column { get { return levelData != null ? levelData.Column : 0; } }
    public int Row { get { return levelData != null ? levelData.Row : 0; } }

    public void SetLevelData(LevelData levelData)
    {
        this.levelData = levelData;
    }

    // Default layer masks for a newly created asset.
    private void Reset()
    {
        // Unity calls Reset when the asset is created or reset in the inspector; a layer name the
        // project lacks adds no bit to its mask.
        tileLayerMask = LayerMask.GetMask("Tile");
        gridMask = LayerMask.GetMask("Grid");
        blockerMask = LayerMask.GetMask("Blocker");
    }

    // The board is centred on centerPosition; column 0 / row 0 is the first corner, tileGap steps to the next cell.
    public Vector3 GetFloatTilePosition(float column, float row)
    {
        // Example: 9 columns, centre x 0, gap 1: column 0 gives (0 - 4) * 1 = -4 and column 8
        // gives 4; with 8 columns the offset is 3.5, so cells run from -3.5 to 3.5.
        float x = centerPosition.x + (column - (Column - 1) / 2f) * tileGap.x;
        float y = centerPosition.y + (row - (Row - 1) / 2f) * tileGap.y;
        return new Vector3(x, y, 0f);
    }

    public Vector3 GetTilePosition(int column, int row, int width = 1, int height = 1)
    {
        // A multi-cell tile is placed at the middle of its cells: width 2 at column 3 gives float
        // column 3.5.
        return GetFloatTilePosition(column + (width - 1) / 2f, row + (height - 1) / 2f);
    }

    // The (column, row) of the cell nearest to a world position.
    public Vector2 GetTileGrid(Vector3 position)
    {
        // Inverts GetFloatTilePosition; a zero gap yields 0 instead of dividing by zero, and
        // positions off the board give columns or rows outside 0..Column-1, which are not clamped.
        float column = tileGap.x != 0f ? (position.x - centerPosition.x) / tileGap.x + (Column - 1) / 2f : 0f;
        float row = tileGap.y != 0f ? (position.y - centerPosition.y) / tileGap.y + (Row - 1) / 2f : 0f;
        return new Vector2(Mathf.Round(column), Mathf.Round(row));
    }

    public Vector2 minBoardPosition
    {
        get
        {
            // The outer edges lie half a cell beyond the first and last cell centres, and min and
            // max are taken because a negative gap puts b below a. Example: 9 by 9, gap (1, -1),
            // centre 0: a = (-4.5, 4.5), b = (4.5, -4.5), so the minimum is (-4.5, -4.5).
            Vector3 a = GetFloatTilePosition(-0.5f, -0.5f);
            Vector3 b = GetFloatTilePosition(Column - 0.5f, Row - 0.5f);
            return new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
        }
    }

    public Vector2 maxBoardPosition
    {
        get
        {
            Vector3 a = GetFloatTilePosition(-0.5f, -0.5f);
            Vector3 b = GetFloatTilePosition(Column - 0.5f, Row - 0.5f);
            return new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }
    }

    // The tile a tile flips into (and back), or null when it has no flip pair.
    public TileData GetFlipPair(TileData tileData)
    {
        // Pairs are tried in list order and the first non-null answer wins; null entries are
        // skipped.
        if (tileData == null || flipPairs == null)
            return null;
        for (int i = 0; i < flipPairs.Count; i++)
        {
            TileData flip = flipPairs[i] != null ? flipPairs[i].GetFlipPair(tileData) : null;
            if (flip != null)
                return flip;
        }
        return null;
    }
}
