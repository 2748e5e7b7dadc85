/// <summary>Side from which a grid last pulled a tile diagonally (used to alternate left and right).</summary>
public enum PullDirection
{
    NONE,
    LEFT,
    RIGHT
}
