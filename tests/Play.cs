using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine stand-in afresh, with its own data folder, on the scenes that the
/// player builds, and reads what the game printed.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        // This is set before the engine is reset and the scenes are registered, so that anything
        // started afterwards uses this test's own folder.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Engine.Reset();
        Engine.Out = Output;
        Engine.InstalledPackages.Clear();
        GamePrefs.MenuVisited = false;
        GamePrefs.MenuToMainGame = false;
        GamePrefs.GameData = null;
        // A fixed seed makes random board fills repeat identically from run to run.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            Engine.Run(command);
    }

    protected string Printed => Output.ToString();

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static object Get(object target, string field)
    {
        // Walks up through the base types, because DeclaredOnly makes GetField see only fields
        // declared on that exact type.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
                return info.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>
    /// Opens the menu and plays into the level, the board settled and input on.
    /// </summary>
    protected MainGame StartGame()
    {
        Engine.LoadScene(Constants.Menu);
        Run("wait 4", "click Play", "wait 4");
        return Find<MainGame>();
    }

    /// <summary>
    /// Starts MainGame on a saved board, given top row first ('.' empty); rows not given are empty.
    /// </summary>
    protected MainGame LoadBoard(int score, params string[] rows)
    {
        int[,] cells = new int[9, 9];
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 9; c++)
            {
                // The last string supplies row 0. With two strings, rows[1] fills row 0, rows[0]
                // fills row 1, and rows 2 to 8 stay empty.
                int i = rows.Length - 1 - r;
                char ch = (i >= 0 && c < rows[i].Length) ? rows[i][c] : '.';
                // '.' becomes -1, an empty slot, and a digit character becomes its numeric value,
                // so '3' gives 3.
                cells[r, c] = ch == '.' ? -1 : ch - '0';
            }
        // Setting GamePrefs.GameData before loading the scene makes MainGame start from this
        // board.
        GamePrefs.GameData = new GameData { Level = GamePrefs.Level, Score = score, Cells = cells };
        Engine.LoadScene(Constants.MainGame);
        Run("wait 1.5");
        return Find<MainGame>();
    }

    protected static string State(Cell cell) =>
        ((Animator)cell.GetComponentInChildren<Animator>()).GetCurrentAnimatorStateInfo(0).IsName("normal") ? "normal" : StateName(cell);

    private static string StateName(Cell cell)
    {
        Animator animator = cell.GetComponentInChildren<Animator>();
        foreach (string state in new[] { "hint", "joke", "select", "select1", "explosion", "fall", "slide" })
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(state)) return state;
        return "?";
    }

    protected static Cell[,] Cells(MainGame game) => (Cell[,])Get(game, "_cells");

    /// <summary>
    /// The screen point of a board slot.
    /// </summary>
    protected static Vector3 ScreenOf(int row, int column)
    {
        Board board = Find<Board>();
        // Converts the slot's world position to the main camera's pixel coordinates, which
        // Engine.Tap expects.
        return Camera.main.WorldToScreenPoint(board.GetPosition(row, column));
    }

    protected void Tap(int row, int column)
    {
        Vector3 p = ScreenOf(row, column);
        Engine.Tap(p.x, p.y);
    }

    /// <summary>
    /// A slot of a group of two or more, or of a lone tile.
    /// </summary>
    protected static (int row, int column) FindSlot(MainGame game, bool inGroup)
    {
        Cell[,] cells = Cells(game);
        for (int r = 0; r < cells.GetLength(0); r++)
            for (int c = 0; c < cells.GetLength(1); c++)
            {
                if (cells[r, c] == null) continue;
                bool touching = false;
                foreach (var (dr, dc) in new[] { (0, 1), (1, 0), (0, -1), (-1, 0) })
                {
                    int r2 = r + dr, c2 = c + dc;
                    if (r2 >= 0 && r2 < cells.GetLength(0) && c2 >= 0 && c2 < cells.GetLength(1) && cells[r2, c2] != null && cells[r2, c2].Type == cells[r, c].Type)
                        touching = true;
                }
                // Returns the first slot, scanning row by row, whose touching flag matches
                // inGroup, or (-1, -1) if there is none.
                if (touching == inGroup) return (r, c);
            }
        return (-1, -1);
    }
}
