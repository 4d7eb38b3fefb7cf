/// <summary>
/// Receives touches as board cells. A press answers whether it is taken; only then does its release
/// follow.
/// </summary>
public interface IBoardEventListener
{
    bool OnCellPressed(int row, int column);

    void OnCellReleased(int row, int column);
}
