/*
 * Lays a grid of square cells over a world area given by four marker transforms. It converts
 * between world positions and (row, column) and turns touches into cell presses and releases for a
 * listener. Awake derives the cell size and centres the board; Construct must then set the grid
 * dimensions and the extents that every coordinate conversion uses. Row 0 is the bottom row and
 * column 0 the left column. A press the listener rejects causes the matching release to be
 * dropped.
 */
using UnityEngine;

public class Board : MonoBehaviour, ITouchEventListener
{
    public Transform boardLeft;
    public Transform boardTop;
    public Transform boardRight;
    public Transform boardBottom;

    [SerializeField]
    private int _rows = Settings.Rows;
    [SerializeField]
    private int _columns = Settings.Columns;

    /// <summary>
    /// The default is overwritten in Awake from the marker positions.
    /// </summary>
    private float _cellSize = 1.08f;
    private float _width;
    private float _height;

    private bool _isInteractable = true;

    private IBoardEventListener _listener;

    /// <summary>
    /// Starts true, so a release with no accepted press before it is dropped.
    /// </summary>
    private bool _ignoreTouch = true;

    public int Rows => _rows;
    public int Columns => _columns;

    public float CellSize => _cellSize;

    public IBoardEventListener EventListener
    {
        get => _listener;
        set => _listener = value;
    }

    public bool Interactable
    {
        get => _isInteractable;
        set => _isInteractable = value;
    }

    private void OnEnable()
    {
        Singleton<TouchManager>.Instance.AddEventListener(this, -1);
    }

    private void OnDisable()
    {
        TouchManager.SafeRemoveEventListener(this);
    }

    private void Awake()
    {
        // 计算单个格子的大小
        var left = boardLeft.position.x;
        var right = boardRight.position.x;
        var bottom = boardBottom.position.y;
        var top = boardTop.position.y;
        var width = right - left;
        var height = top - bottom;

        // 保存格子横纵的实际距离, 为保证格子大小一致, 横纵两方向取平均值; 格子中心为整个游戏区域中心
        var singleWidth = width / _columns;
        var singleHeight = height / _rows;
        // E.g. an area 8.64 wide over 9 columns gives 0.96, and 11.52 high over 10 rows gives
        // 1.152, so the cell size is 1.056.
        _cellSize = (singleWidth + singleHeight) * 0.5f;

        // 设置中心
        transform.position = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, 0);
    }

    public void Construct(int rows, int columns)
    {
        _rows = rows;
        _columns = columns;

        // 保存新的宽度和高度
        _width = _columns * _cellSize;
        _height = _rows * _cellSize;
    }

    // 将给定世界坐标转换为格子坐标
    private void GetCell(Vector3 position, out int row, out int column)
    {
        // 减去Epsilon是为了避免边界格子不能响应触摸
        var posX = position.x - transform.position.x + _width * 0.5f;
        var posY = position.y - transform.position.y + _height * 0.5f;

        // Positions outside the grid give negative or out-of-range indices with no clamping. E.g.
        // with 9 columns of 1.056, a touch at the centre x gives posX 4.752, and 4.752 / 1.056 =
        // 4.5 floors to column 4.
        row = Mathf.FloorToInt((posY - Mathf.Epsilon) / _cellSize);
        column = Mathf.FloorToInt((posX - Mathf.Epsilon) / _cellSize);
    }

    // 返回对应格子世界坐标的横坐标
    public float GetPositionX(int column)
    {
        // Cell centre: left edge of the grid plus (column + 0.5) cells.
        return transform.position.x - _width * 0.5f + (column + 0.5f) * _cellSize;
    }

    // 返回对应格子世界坐标的纵坐标
    public float GetPositionY(int row)
    {
        return transform.position.y - _height * 0.5f + (row + 0.5f) * _cellSize;
    }

    // 返回对应格子的世界坐标
    public Vector3 GetPosition(int row, int column)
    {
        var posX = transform.position.x - _width * 0.5f + (column + 0.5f) * _cellSize;
        var posY = transform.position.y - _height * 0.5f + (row + 0.5f) * _cellSize;
        return new Vector3(posX, posY, 0);
    }

    /// <summary>
    /// The left and bottom edges of the cell count as inside, the right and top edges do not.
    /// </summary>
    private bool IsTouchInside(Vector3 position, int row, int column)
    {
        var left = transform.position.x - _width * 0.5f + column * _cellSize;
        var bottom = transform.position.y - _height * 0.5f + row * _cellSize;

        var extends = _cellSize;

        return position.x >= left && position.x < left + extends
            && position.y >= bottom && position.y < bottom + extends;
    }

    public bool OnTouchPressed(Vector3 position)
    {
        if (!_isInteractable)
        {
            return false;
        }

        GetCell(position, out var row, out var column);
        // The listener's answer decides both whether this touch is claimed and whether its release
        // is delivered.
        _ignoreTouch = !_listener.OnCellPressed(row, column);

        return !_ignoreTouch;
    }

    public bool OnTouchMoved(Vector3 position)
    {
        if (!_isInteractable)
        {
            return false;
        }

        // Moves are claimed while the board is interactable but are not forwarded.
        return true;
    }

    public void OnTouchReleased(Vector3 position)
    {
        if (!_isInteractable)
        {
            return;
        }

        if (_ignoreTouch)
        {
            return;
        }

        // The release cell is computed afresh and may differ from the pressed cell.
        GetCell(position, out var row, out var column);
        _listener.OnCellReleased(row, column);
    }

    // 绘制游戏范围
    private void OnDrawGizmos()
    {
        if (boardLeft == null || boardTop == null || boardRight == null || boardBottom == null)
        {
            return;
        }

        var left = boardLeft.position.x;
        var right = boardRight.position.x;
        var bottom = boardBottom.position.y;
        var top = boardTop.position.y;

        var width = right - left;
        var height = top - bottom;

        // Repeats Awake's cell-size math so the preview works in the editor without Awake having
        // run.
        var singleWidth = width / _columns;
        var singleHeight = height / _rows;
        var cellSize = (singleWidth + singleHeight) * 0.5f;

        Gizmos.color = Color.blue;

        width = _columns * cellSize;
        height = _rows * cellSize;

        var lt = Vector3.zero;
        var rb = Vector3.zero;

        lt.x = left;
        rb.x = right;
        lt.y = rb.y = bottom;
        // Rows + 1 horizontal lines are drawn, stepping up from the bottom marker by cellSize and
        // spanning from the left marker to the right marker.
        for (var i = 0; i < _rows; ++i)
        {
            Gizmos.DrawLine(lt, rb);
            lt.y += cellSize;
            rb.y = lt.y;
        }
        Gizmos.DrawLine(lt, rb);

        lt.y = bottom;
        rb.y = top;
        lt.x = rb.x = left;
        // Columns + 1 vertical lines are drawn the same way, from the left marker up to the top
        // marker.
        for (var i = 0; i < _columns; ++i)
        {
            Gizmos.DrawLine(lt, rb);
            lt.x += cellSize;
            rb.x = lt.x;
        }
        Gizmos.DrawLine(lt, rb);
    }
}
