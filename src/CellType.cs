/// <summary>
/// The tile kinds; their values are MatchHelper's colour ids and index CellHelper's prefabs.
/// </summary>
public enum CellType
{
    Monster0 = 0,
    Monster1 = 1,
    Monster2 = 2,
    Monster3 = 3,
    Monster4 = 4,
}
