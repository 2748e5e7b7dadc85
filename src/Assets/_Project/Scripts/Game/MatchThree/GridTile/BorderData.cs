// The border sprites drawn around a bordered grid: sides, corners, and the inner sides and corners.
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Border Data", fileName = "Border Data", order = 3)]
public class BorderData : ScriptableObject
{
    public Sprite topBorder;
    public Sprite bottomBorder;
    public Sprite leftBorder;
    public Sprite rightBorder;

    public Sprite topLeftBorder;
    public Sprite topRightBorder;
    public Sprite bottomLeftBorder;
    public Sprite bottomRightBorder;

    public Sprite topInnerBorder;
    public Sprite bottomInnerBorder;
    public Sprite LeftInnerBorder;
    public Sprite RightInnerBorder;

    public Sprite topLeftInnerBorder;
    public Sprite topRightInnerBorder;
    public Sprite bottomLeftInnerBorder;
    public Sprite bottomRightInnerBorder;
}
