using System.IO;
using UnityEngine;

/// <summary>
/// A saved board: the level, the score and the cell types, -1 for an empty slot. Cells is null when
/// the data was written at a win. The file holds "level score", then one line a row.
/// </summary>
public class GameData
{
    public int Level;
    public int Score;
    public int[,] Cells;

    public static string GetPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    public bool Save(string fileName)
    {
        using (StringWriter writer = new StringWriter())
        {
            writer.WriteLine("{0} {1}", Level, Score);

            if (Cells != null)
            {
                for (int row = 0; row < Cells.GetLength(0); row++)
                {
                    string[] line = new string[Cells.GetLength(1)];
                    for (int column = 0; column < line.Length; column++)
                        line[column] = Cells[row, column].ToString();
                    writer.WriteLine(string.Join(" ", line));
                }
            }

            try
            {
                File.WriteAllText(GetPath(fileName), writer.ToString());
                return true;
            }
            catch (IOException e)
            {
                Debug.LogWarning(e.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// Returns null when there is no saved game.
    /// </summary>
    public static GameData Load(string fileName)
    {
        string path = GetPath(fileName);
        if (!File.Exists(path))
            return null;

        string[] lines = File.ReadAllLines(path);
        string[] header = lines[0].Split(' ');
        GameData gameData = new GameData();
        gameData.Level = int.Parse(header[0]);
        gameData.Score = int.Parse(header[1]);

        int rows = lines.Length - 1;
        if (rows > 0)
        {
            int columns = lines[1].Split(' ').Length;
            gameData.Cells = new int[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                string[] line = lines[row + 1].Split(' ');
                for (int column = 0; column < columns; column++)
                    gameData.Cells[row, column] = int.Parse(line[column]);
            }
        }

        return gameData;
    }
}
