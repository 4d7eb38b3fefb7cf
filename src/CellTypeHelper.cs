/// <summary>
/// Extension methods that convert between CellType and its integer value in both directions.
/// </summary>
public static class CellTypeHelper
{
    public static int ToInt(this CellType type)
    {
        return (int) type;
    }

    public static CellType ToCellType(this int type)
    {
        return (CellType) type;
    }
}
