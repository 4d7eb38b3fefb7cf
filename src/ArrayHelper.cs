/// <summary>
/// Index lists, shuffles and the board turns that MatchHelper applies. Grids are [row, column].
/// </summary>
public static class ArrayHelper
{
	public static int[] GetIndices(int count)
	{
		int[] indices = new int[count];
		for (int i = 0; i < count; ++i)
			indices[i] = i;
		return indices;
	} // GetIndices

	/// <summary>
	/// Shuffles the array in place.
	/// </summary>
	public static void Shuffle(int[] array)
	{
		for (int i = array.Length - 1; i > 0; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			int tmp = array[i];
			array[i] = array[j];
			array[j] = tmp;
		}
	} // Shuffle

	/// <summary>
	/// A quarter turn anticlockwise: the last column becomes the first row.
	/// </summary>
	public static int[,] RotateLeft(int[,] cells)
	{
		int rows = cells.GetLength(0);
		int columns = cells.GetLength(1);
		int[,] result = new int[columns, rows];
		for (int r = 0; r < rows; ++r)
		{
			for (int c = 0; c < columns; ++c)
				result[columns - 1 - c, r] = cells[r, c];
		}
		return result;
	} // RotateLeft

	/// <summary>
	/// A quarter turn clockwise: the first column becomes the first row, reversed.
	/// </summary>
	public static int[,] RotateRight(int[,] cells)
	{
		int rows = cells.GetLength(0);
		int columns = cells.GetLength(1);
		int[,] result = new int[columns, rows];
		for (int r = 0; r < rows; ++r)
		{
			for (int c = 0; c < columns; ++c)
				result[c, rows - 1 - r] = cells[r, c];
		}
		return result;
	} // RotateRight

	public static int[,] UpsideDown(int[,] cells)
	{
		int rows = cells.GetLength(0);
		int columns = cells.GetLength(1);
		int[,] result = new int[rows, columns];
		for (int r = 0; r < rows; ++r)
		{
			for (int c = 0; c < columns; ++c)
				result[rows - 1 - r, c] = cells[r, c];
		}
		return result;
	} // UpsideDown
} // ArrayHelper
