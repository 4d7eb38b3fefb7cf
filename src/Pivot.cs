/// <summary>
/// Nine anchor choices: the centre, four edges and four corners.
/// </summary>
public enum Pivot
{
    Center,
    TopLeft,
    Top,
    TopRight,
    Left,
    Right,
    BottomLeft,
    Bottom,
    BottomRight,
}
