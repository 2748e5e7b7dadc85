/*
 * Carries one explosion push to its listeners. The position is either a Vector2 or a column and
 * row stored as x and y, and a zero direction means the push spreads outward from that position.
 * basePower scales the push and defaults to 1.
 */
using UnityEngine;

public struct ExplosionForceData
{
    public ExplosionForceData(float range, Vector2 forcePosition)
    {
        this.range = range;
        this.forcePosition = forcePosition;
        this.direction = Vector2.zero;
        this.basePower = 1f;
    }

    public ExplosionForceData(float range, int column, int row)
    {
        this.range = range;
        // Column 3 and row 5 become the position (3,5), in grid units rather than world units.
        this.forcePosition = new Vector2(column, row);
        this.direction = Vector2.zero;
        this.basePower = 1f;
    }

    /// <summary>
    /// Chains to the column and row constructor, then replaces the default power of 1.
    /// </summary>
    public ExplosionForceData(float range, int column, int row, float basePower) : this(range, column, row)
    {
        this.basePower = basePower;
    }

    /// <summary>
    /// The chained constructor sets the default values first, and this body then overwrites the
    /// direction.
    /// </summary>
    public ExplosionForceData(float range, Vector2 forcePosition, Vector2 direction) : this(range, forcePosition)
    {
        this.direction = direction;
        this.basePower = 1f;
    }

    public ExplosionForceData(float range, int column, int row, Vector2 direction) : this(range, column, row)
    {
        this.direction = direction;
        this.basePower = 1f;
    }

    public float range;
    public Vector2 forcePosition;
    public Vector2 direction;
    public float basePower;

    /// <summary>
    /// True for any non-zero direction. In that case listeners push along this direction instead of
    /// outward from the position.
    /// </summary>
    public bool UseDirection
    {
        get
        {
            return !direction.Equals(Vector2.zero);
        }
    }
};
