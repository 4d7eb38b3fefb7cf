using System.IO;
using UnityEngine;

/// <summary>
/// Progress and preferences. Most are kept in PlayerPrefs; MenuVisited, MenuToMainGame and GameData
/// last only while the app runs.
/// </summary>
public static class GamePrefs
{
    public static bool MenuVisited = false;
    public static bool MenuToMainGame = false;
    public static GameData GameData = null;

    public static int Level { get => PlayerPrefs.GetInt("Level", 1); set => PlayerPrefs.SetInt("Level", value); }
    public static int Score { get => PlayerPrefs.GetInt("Score", 0); set => PlayerPrefs.SetInt("Score", value); }
    public static int LastLevel { get => PlayerPrefs.GetInt("LastLevel", 1); set => PlayerPrefs.SetInt("LastLevel", value); }
    public static int LastLevelScore { get => PlayerPrefs.GetInt("LastLevelScore", 0); set => PlayerPrefs.SetInt("LastLevelScore", value); }
    public static int LoseLevel { get => PlayerPrefs.GetInt("LoseLevel", 0); set => PlayerPrefs.SetInt("LoseLevel", value); }
    public static int Highscore { get => PlayerPrefs.GetInt("Highscore", 0); set => PlayerPrefs.SetInt("Highscore", value); }
    // Negative while no game has been lost.
    public static int AverageScore { get => PlayerPrefs.GetInt("AverageScore", -1); set => PlayerPrefs.SetInt("AverageScore", value); }
    public static int PlayGame { get => PlayerPrefs.GetInt("PlayGame", 0); set => PlayerPrefs.SetInt("PlayGame", value); }

    public static bool AdsEnabled { get => GetBool("AdsEnabled", false); set => SetBool("AdsEnabled", value); }
    public static bool AdsRemoved { get => GetBool("AdsRemoved", false); set => SetBool("AdsRemoved", value); }
    public static bool Rated { get => GetBool("Rated", false); set => SetBool("Rated", value); }
    public static bool RatingShowed { get => GetBool("RatingShowed", false); set => SetBool("RatingShowed", value); }
    public static bool VideoPopup { get => GetBool("VideoPopup", true); set => SetBool("VideoPopup", value); }
    public static bool VideoWatched { get => GetBool("VideoWatched", false); set => SetBool("VideoWatched", value); }
    public static bool FruitLineInstalled { get => GetBool("FruitLineInstalled", false); set => SetBool("FruitLineInstalled", value); }

    private static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// A new game: level 1 with no score, the video offered again, and no saved board.
    /// </summary>
    public static void Reset()
    {
        ResetLevel();
        LastLevel = 1;
        LastLevelScore = 0;
        VideoPopup = true;
        VideoWatched = false;
    }

    /// <summary>
    /// A loss: back to level 1 with no score and no saved board. LastLevel and LastLevelScore stay,
    /// so that a watched video can replay the lost level.
    /// </summary>
    public static void ResetLevel()
    {
        Level = 1;
        Score = 0;
        DeleteGameData();
    }

    public static void Clear()
    {
        PlayerPrefs.DeleteAll();
        DeleteGameData();
    }

    private static void DeleteGameData()
    {
        GameData = null;
        File.Delete(GameData.GetPath(Constants.SaveFileName));
    }
}
