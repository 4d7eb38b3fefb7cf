/// <summary>
/// A grid position: X is the column and Y the row.
/// </summary>
public class Point
{
	private int _x;
	private int _y;

	public Point(int x, int y)
	{
		_x = x;
		_y = y;
	} // Point

	public Point(Point other)
	{
		_x = other._x;
		_y = other._y;
	} // Point

	public int X
	{
		get { return _x; }
	} // X

	public int Y
	{
		get { return _y; }
	} // Y

	/// <summary>
	/// Grows the box to take this point; top is the largest y.
	/// </summary>
	public void SetBounds(ref int left, ref int top, ref int right, ref int bottom)
	{
		if (_x < left)
			left = _x;
		if (_x > right)
			right = _x;
		if (_y > top)
			top = _y;
		if (_y < bottom)
			bottom = _y;
	} // SetBounds

	public bool IsInside(int left, int top, int right, int bottom)
	{
		return (_x >= left) && (_x <= right) && (_y >= bottom) && (_y <= top);
	} // IsInside

	/// <summary>
	/// Only the four orthogonal neighbours count.
	/// </summary>
	public bool IsAdjacent(Point other)
	{
		int dx = System.Math.Abs(_x - other._x);
		int dy = System.Math.Abs(_y - other._y);
		return dx + dy == 1;
	} // IsAdjacent

	public bool Equals(Point other)
	{
		return (_x == other._x) && (_y == other._y);
	} // Equals

	public override string ToString()
	{
		return string.Format("({0},{1})", _x, _y);
	} // ToString
} // Point
