/*
 * Generates a colored puzzle grid. Fill receives how many regions of each size to place, carves
 * them as connected chains of orthogonal neighbours by backtracking search, covers the leftover
 * cells with one-cell regions, and gives each region a color different from its touching
 * neighbours when a greedy pass manages it. Match holds one region's points, a lazily refreshed
 * bounding box and its neighbour list. MatchHelper owns the shared visited grid and the recursion,
 * and Construct must run before Fill to size that grid. The innermost recursion calls SetColors;
 * its success sets _cells, which makes every level unwind. Try counts are capped, so Fill can
 * return null.
 */
using System.Collections.Generic;

public class Match
{
	/// <summary>
	/// -1 means no color yet. SetColors skips neighbours whose Id is still negative.
	/// </summary>
	private int _id = -1;
	private List<Point> _points;
	/// <summary>
	/// The sentinels make the first point set every bound. _top ends as the largest Y and _bottom
	/// as the smallest, matching the single-point constructor.
	/// </summary>
	private int _left = int.MaxValue;
	private int _top = int.MinValue;
	private int _right = int.MinValue;
	private int _bottom = int.MaxValue;
	private bool _isDirty = false;
	private List<Match> _adjacents = new List<Match>(4);

	/// <summary>
	/// Starts empty with room for cellCount points. The bounds stay at their sentinels until points
	/// are added and UpdateBounds runs.
	/// </summary>
	public Match(int cellCount)
	{
		_points = new List<Point>(cellCount);
	} // Match

	public Match(int x, int y)
	{
		_points = new List<Point>(1);
		_points.Add(new Point(x, y));
		_left = _right = x;
		_bottom = _top = y;
	} // Match

	public Match(List<Point> points)
	{
		int count = points.Count;
		// Builds its own list, so later Add or Remove calls on the source region do not change
		// this one. Bounds are computed at once.
		_points = new List<Point>(count);
		for (int i = 0; i < count; ++i)
			_points.Add(new Point(points[i]));

		_isDirty = true;
		UpdateBounds();
	} // Match

	public int Id
	{
		get { return _id; }
		set { _id = value; }
	} // Id

	public List<Point> Points
	{
		get { return _points; }
	} // Points

	public List<Match> Adjacents
	{
		get { return _adjacents; }
	} // Adjacents

	private void UpdateBounds()
	{
		if (_isDirty)
		{
			_left = int.MaxValue;
			_top = int.MinValue;
			_right = int.MinValue;
			_bottom = int.MaxValue;

			for (int i = 0, count = _points.Count; i < count; ++i)
				_points[i].SetBounds(ref _left, ref _top, ref _right, ref _bottom);

			_isDirty = false;
		}
	} // UpdateBounds

	/// <summary>
	/// Marks the bounds stale. They are recomputed only when IsAdjacent next calls UpdateBounds.
	/// </summary>
	public void Add(Point point)
	{
		_points.Add(point);
		_isDirty = true;
	} // Add

	public void Remove(Point point)
	{
		_points.Remove(point);
		_isDirty = true;
	} // Remove

	public void AddAdjacent(Match match)
	{
		_adjacents.Add(match);
	} // AddAdjacent

	/// <summary>
	/// Expands other's box by one cell on every side and rejects when the boxes do not touch. It
	/// then only compares points that lie inside that expanded box. Example: this spans X 0..1 and
	/// other starts at X 3, so otherLeft is 2 &gt; 1 and the result is false. other's bounds are
	/// read without a refresh, so other must have no pending Add or Remove.
	/// </summary>
	public bool IsAdjacent(Match other)
	{
		UpdateBounds();

		int otherLeft = other._left - 1;
		int otherTop = other._top + 1;
		int otherRight = other._right + 1;
		int otherBottom = other._bottom - 1;

		if (otherLeft > _right)
			return false;

		if (otherRight < _left)
			return false;

		if (otherBottom > _top)
			return false;

		if (otherTop < _bottom)
			return false;

		int count = _points.Count;
		int otherCount = other._points.Count;
		for (int i = 0; i < count; ++i)
		{
			Point point = _points[i];
			if (point.IsInside(otherLeft, otherTop, otherRight, otherBottom))
			{
				for (int j = 0; j < otherCount; ++j)
				{
					if (point.IsAdjacent(other._points[j]))
						return true;
				}
			}
		}

		return false;
	} // IsAdjacent

	/// <summary>
	/// Order-insensitive: counts must match, and every point here must equal some point in other.
	/// </summary>
	public bool Equals(Match other)
	{
		int count = _points.Count;
		List<Point> otherPoints = other._points;
		int otherCount = otherPoints.Count;

		if (otherCount != count)
			return false;

		for (int i = 0; i < count; ++i)
		{
			Point point = _points[i];
			bool isFound = false;
			for (int j = 0; j < count; ++j)
			{
				if (point.Equals(otherPoints[j]))
				{
					isFound = true;
					break;
				}
			}

			if (!isFound)
				return false;
		}

		return true;
	} // Equals

	public void Fill(int[,] cells, int id)
	{
		for (int i = 0, count = _points.Count; i < count; ++i)
		{
			Point point = _points[i];
			// The grid is indexed [row, column], that is [Y, X].
			cells[point.Y, point.X] = id;
		}
	} // Fill

	public override string ToString()
	{
		int count = _points.Count;
		string retVal = _points[0].ToString();
		for (int i = 1; i < count; ++i)
			retVal = string.Format("{0} {1}", retVal, _points[i].ToString());
		return retVal;
	} // ToString
} // Match

public class MatchHelper
{
	private static readonly int MaxAdjacent = 4;
	/// <summary>
	/// matches[i] counts regions of i + 2 cells. MaxCellTry of 1 makes each growth step try only
	/// the first free neighbour in shuffled order, so a region grows like a random walk.
	/// </summary>
	private static readonly int MatchOffset = 2;
	private static readonly int MaxMatchTry = 2;
	private static readonly int MaxCellTry = 1;
	/// <summary>
	/// Paired by index, these give the four orthogonal steps: left, row +1, right, row -1.
	/// </summary>
	private static readonly int[] RowOffsets = new int[] { 0, +1, 0, -1 };
	private static readonly int[] ColumnOffsets = new int[] { -1, 0, +1, 0 };

	private int _rows;
	private int _columns;

	/// <summary>
	/// Null until SetColors succeeds, so it doubles as the success flag that stops the search.
	/// </summary>
	private int[,] _cells;
	private bool[,] _isVisited;
	private int[] _cellCounts;
	private List<Match> _matches = new List<Match>(100);
	private int _matchCount;

	private int _totalColor;
	private int[,] _tmpCells;

	private bool[] _isFilled;
	private int[] _colorIndices;

	/// <summary>
	/// Cells blocked at random before the search on dense boards. SetColors turns them into
	/// one-cell regions.
	/// </summary>
	private List<Point> _initPoints = new List<Point>(10);

	public MatchHelper()
	{
	} // MatchHelper

	public void Construct(int rows, int columns)
	{
		_rows = rows;
		_columns = columns;
		_isVisited = new bool[_rows, _columns];
	} // Construct

	public int[,] Fill(int[] matches, int totalColor)
	{
		int length = matches.Length;
		int matchedCount = 0;
		// _matchCount first totals regions to size _cellCounts, then is reset and reused as the
		// fill index. Example: a 4x4 board with matches {3, 1} gives 3 two-cell regions and 1
		// three-cell region, so matchedCount is 9, requiredCount is 7 and the density is 9/16 =
		// 0.5625, which leads to Try2.
		_matchCount = 0;
		for (int i = 0; i < length; ++i)
		{
			if (matches[i] > 0)
			{
				_matchCount += matches[i];
				matchedCount += (i + MatchOffset) * matches[i];
			}
		}

		var requiredCount = _rows * _columns - matchedCount;
		if (requiredCount < 0)
		{
			UnityEngine.Debug.Log("Not enough cells!");
			return null;
		}

		_cellCounts = new int[_matchCount];
		_totalColor = totalColor;

		_matchCount = 0;
		for (int i = 0; i < length; ++i)
		{
			for (int j = 0; j < matches[i]; ++j)
				_cellCounts[_matchCount++] = i + MatchOffset;
		}

		// Shuffled so the region sizes are placed in random order.
		ArrayHelper.Shuffle(_cellCounts);

		_matches.Clear();
		for (int i = 0; i < _matchCount; ++i)
			_matches.Add(new Match(_cellCounts[i]));

		for (int i = 0; i < _rows; ++i)
		{
			for (int j = 0; j < _columns; ++j)
				_isVisited[i, j] = false;
		}

		_initPoints.Clear();

		_cells = null;

		var matchPercent = (float)matchedCount / (_rows * _columns);
		// At 90% density or more, half the leftover cells are blocked first. Example: 10x10 with
		// 92 matched cells leaves 8, so 4 random draws are made, and a draw may repeat a cell.
		if (matchPercent >= 0.9f)
		{
			int count = (int)(requiredCount * 0.5f);
			for (int i = 0; i < count; ++i)
			{
				int r = UnityEngine.Random.Range(0, _rows);
				int c = UnityEngine.Random.Range(0, _columns);
				_isVisited[r, c] = true;
				_initPoints.Add(new Point(c, r));
			}

			// Try1 scans start cells in row order, so the finished grid is given one of four
			// random orientations afterwards. Quarter turns would swap the sides of a board that is
			// not square, so such a board is only turned upside down or kept.
			Try1(0);

			if (_cells != null)
			{
				int r = UnityEngine.Random.Range(0, 4);
				if (r == 0 && _rows == _columns)
					_cells = ArrayHelper.RotateLeft(_cells);
				else if (r == 1)
					_cells = ArrayHelper.UpsideDown(_cells);
				else if (r == 2 && _rows == _columns)
					_cells = ArrayHelper.RotateRight(_cells);
			}
		}
		else
		{
			Try2(0);
		}

		return _cells;
	} // Fill

	/// <summary>
	/// Picks start cells in row-major order, grows the region through Try, and chains to the next
	/// region, or to SetColors after the last. Each attempt is undone afterwards. Unwinding after
	/// success is harmless because SetColors copied the points into new Match objects and wrote
	/// _cells.
	/// </summary>
	private void Try1(int matchId)
	{
		int count = _cellCounts[matchId];
		Match match = _matches[matchId];
		int tryCount = 0;
		for (int r = 0; r < _rows; ++r)
		{
			for (int c = 0; c < _columns; ++c)
			{
				if (!_isVisited[r, c])
				{
					_isVisited[r, c] = true;
					Point point = new Point(c, r);
					match.Add(point);

					Try(r, c, count - 1, match, () =>
					{
						if (matchId == _matchCount - 1)
							SetColors();
						else
							Try1(matchId + 1);
					});

					match.Remove(point);
					_isVisited[r, c] = false;

					if (_cells != null)
						return;

					if (++tryCount >= MaxMatchTry)
						return;
				}
			}
		}
	} // Try1

	/// <summary>
	/// Same as Try1, but rows are visited in shuffled order and columns are reshuffled per row, so
	/// no rotation is needed afterwards.
	/// </summary>
	private void Try2(int matchId)
	{
		int count = _cellCounts[matchId];
		Match match = _matches[matchId];

		int[] rowIndices = ArrayHelper.GetIndices(_rows);
		int[] columnIndices = ArrayHelper.GetIndices(_columns);
		ArrayHelper.Shuffle(rowIndices);
		int tryCount = 0;
		for (int r1 = 0; r1 < _rows; ++r1)
		{
			int r = rowIndices[r1];
			ArrayHelper.Shuffle(columnIndices);
			for (int c1 = 0; c1 < _columns; ++c1)
			{
				int c = columnIndices[c1];
				if (!_isVisited[r, c])
				{
					_isVisited[r, c] = true;
					Point point = new Point(c, r);
					match.Add(point);

					Try(r, c, count - 1, match, () =>
					{
						if (matchId == _matchCount - 1)
							SetColors();
						else
							Try2(matchId + 1);
					});

					match.Remove(point);
					_isVisited[r, c] = false;

					if (_cells != null)
						return;

					if (++tryCount >= MaxMatchTry)
						return;
				}
			}
		}
	} // Try2

	/// <summary>
	/// cellCount is the number of cells still to add. Example: a three-cell region calls this with
	/// 2, adds one neighbour, recurses with 1, adds another and then runs callback.
	/// </summary>
	private void Try(int row, int column, int cellCount, Match match, System.Action callback)
	{
		int[] indices = ArrayHelper.GetIndices(MaxAdjacent);
		ArrayHelper.Shuffle(indices);

		int tryCount = 0;
		for (int i = 0; i < MaxAdjacent; ++i)
		{
			int index = indices[i];
			int r = row + RowOffsets[index];
			int c = column + ColumnOffsets[index];

			if (r >= 0 && r < _rows && c >= 0 && c < _columns && !_isVisited[r, c])
			{
				_isVisited[r, c] = true;
				Point point = new Point(c, r);
				match.Add(point);

				if (cellCount == 1)
					callback();
				else
					Try(r, c, cellCount - 1, match, callback);

				match.Remove(point);
				_isVisited[r, c] = false;

				if (_cells != null)
					return;

				if (++tryCount >= MaxCellTry)
					return;
			}
		}
	} // Try

	/// <summary>
	/// Returns false, leaving _cells null, when some region finds every color taken. The search
	/// then keeps backtracking.
	/// </summary>
	private bool SetColors()
	{
		// These buffers are reused by later Fill calls of the same board size and color count.
		if (_tmpCells == null || _tmpCells.GetLength(0) != _rows || _tmpCells.GetLength(1) != _columns)
			_tmpCells = new int[_rows, _columns];

		if (_isFilled == null || _isFilled.Length != _totalColor)
			_isFilled = new bool[_totalColor];

		if (_colorIndices == null || _colorIndices.Length != _totalColor)
			_colorIndices = ArrayHelper.GetIndices(_totalColor);

		for (int i = 0; i < _rows; ++i)
		{
			for (int j = 0; j < _columns; ++j)
				_tmpCells[i, j] = -1;
		}

		int initPointCount = _initPoints.Count;
		for (int i = 0; i < initPointCount; ++i)
		{
			Point point = _initPoints[i];
			_tmpCells[point.Y, point.X] = 0; // 무조건 0번 색
		}

		int matchCount = _matches.Count;
		List<Match> matches = new List<Match>(matchCount);
		for (int i = 0; i < matchCount; ++i)
		{
			Match match = _matches[i];
			matches.Add(new Match(match.Points));
			// Marks region cells with a placeholder 0 so the scan below finds only uncovered
			// cells, which are still -1.
			match.Fill(_tmpCells, 0); // 무조건 0번 색
		}

		// 단일 셀로 채우기
		for (int r = 0; r < _rows; ++r)
		{
			for (int c = 0; c < _columns; ++c)
			{
				if (_tmpCells[r, c] < 0)
				{
					_tmpCells[r, c] = 0;
					matches.Add(new Match(c, r));
					++matchCount;
				}
			}
		}

		for (int i = 0; i < initPointCount; ++i)
		{
			Point point = _initPoints[i];
			matches.Add(new Match(point.X, point.Y));
			++matchCount;
		}

		SetAdjacents(matches);

		int[] indices = ArrayHelper.GetIndices(matchCount);

		ArrayHelper.Shuffle(indices);
		int index = -1;

		// Greedy pass in random order: colors of already colored neighbours are marked taken, and
		// the first free color in a shuffled order is used. Example: with 3 colors and neighbours
		// holding 0 and 2, the region gets 1.
		for (int i = 0; i < matchCount; ++i)
		{
			Match match = matches[indices[i]];
			List<Match> adjacents = match.Adjacents;
			int adjacentCount = adjacents.Count;
			for (index = 0; index < _totalColor; ++index)
				_isFilled[index] = false;

			for (int j = 0; j < adjacentCount; ++j)
			{
				if (adjacents[j].Id >= 0)
					_isFilled[adjacents[j].Id] = true;
			}

			ArrayHelper.Shuffle(_colorIndices);
			for (index = 0; index < _totalColor; ++index)
			{
				if (!_isFilled[_colorIndices[index]])
				{
					match.Id = _colorIndices[index];
					break;
				}
			}

			if (index == _totalColor)
				return false; // 못 채웠음! 다시 해야 함
		}

		for (int i = 0; i < matchCount; ++i)
		{
			Match match = matches[i];
			match.Fill(_tmpCells, match.Id);
		}

		_cells = _tmpCells;

		return true;
	} // SetColors

	/// <summary>
	/// Tests each unordered pair once and records adjacency on both sides.
	/// </summary>
	private void SetAdjacents(List<Match> matches)
	{
		int total = matches.Count;

		for (int i1 = 0; i1 < total - 1; ++i1)
		{
			Match match = matches[i1];

			for (int i2 = i1 + 1; i2 < total; ++i2)
			{
				Match otherMatch = matches[i2];
				if (match.IsAdjacent(otherMatch))
				{
					match.AddAdjacent(otherMatch);
					otherMatch.AddAdjacent(match);
				}
			}
		}
	} // SetAdjacents
} // MatchHelper
