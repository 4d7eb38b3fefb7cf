using UnityEngine;

/// <summary>
/// The level table. Targets count the score carried from earlier levels.
/// </summary>
public class Config : ScriptableObject
{
    /// <summary>
    /// Matches[i] is the number of groups of size i + 2, as MatchHelper.Fill takes them.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public int[] Matches;
        public int Colors;

        public Level(int[] matches, int colors)
        {
            Matches = matches;
            Colors = colors;
        }

        public int[,] GetCells(int rows, int columns)
        {
            MatchHelper matchHelper = new MatchHelper();
            matchHelper.Construct(rows, columns);
            int[,] cells = null;

            // Fill's search is bounded and may fail, so it is simply tried again.
            while (cells == null)
                cells = matchHelper.Fill(Matches, Colors);

            return cells;
        }
    }

    [SerializeField]
    private int[] _targets =
    {
        400, 850, 1350, 1900, 2500, 3150, 3850, 4600, 5400, 6250,
        7150, 8100, 9100, 10150, 11250, 12400, 13600, 14850, 16150, 17500,
        18900, 20350, 21850, 23400, 25000, 26650, 28350, 30100, 31900, 33750,
    };

    [SerializeField]
    private Level[] _levels =
    {
        new Level(new int[] { 4, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 4, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 5, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 5, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 5, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 6, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 6, 5, 4, 3, 2 }, 3),
        new Level(new int[] { 6, 4, 4, 3, 2 }, 3),
        new Level(new int[] { 7, 4, 4, 3, 2 }, 3),
        new Level(new int[] { 7, 4, 3, 3, 2 }, 3),
        new Level(new int[] { 7, 4, 3, 3, 2 }, 4),
        new Level(new int[] { 8, 4, 3, 2, 2 }, 4),
        new Level(new int[] { 8, 4, 3, 2, 2 }, 4),
        new Level(new int[] { 8, 4, 3, 2, 2 }, 4),
        new Level(new int[] { 9, 4, 3, 2, 1 }, 4),
        new Level(new int[] { 9, 3, 3, 2, 1 }, 4),
        new Level(new int[] { 9, 3, 3, 2, 1 }, 4),
        new Level(new int[] { 10, 3, 3, 2, 1 }, 4),
        new Level(new int[] { 10, 3, 3, 2, 1 }, 4),
        new Level(new int[] { 10, 3, 2, 2, 1 }, 4),
        new Level(new int[] { 11, 3, 2, 2, 1 }, 5),
        new Level(new int[] { 11, 3, 2, 2, 1 }, 5),
        new Level(new int[] { 11, 3, 2, 2, 1 }, 5),
        new Level(new int[] { 12, 2, 2, 1, 1 }, 5),
        new Level(new int[] { 12, 2, 2, 1, 1 }, 5),
        new Level(new int[] { 12, 2, 2, 1, 1 }, 5),
        new Level(new int[] { 13, 2, 2, 1, 1 }, 5),
        new Level(new int[] { 13, 2, 2, 1, 1 }, 5),
        new Level(new int[] { 13, 2, 2, 1, 1 }, 5),
        new Level(new int[] { 14, 2, 1, 1, 0 }, 5),
    };

    /// <summary>
    /// Levels past the table use its last entry.
    /// </summary>
    public int GetTarget(int level)
    {
        return _targets[Mathf.Clamp(level, 1, _targets.Length) - 1];
    }

    public Level GetLevel(int level)
    {
        return _levels[Mathf.Clamp(level, 1, _levels.Length) - 1];
    }

    /// <summary>
    /// A group of n scores 5·n², so a pair gives 20 and a group of four 80.
    /// </summary>
    public int GetScore(int groupSize)
    {
        return groupSize * groupSize * 5;
    }
}
