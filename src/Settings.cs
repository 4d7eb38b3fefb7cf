/// <summary>
/// Game rules and tuning.
/// </summary>
public static class Settings
{
    public static readonly int Rows = 9;
    public static readonly int Columns = 9;
    public static readonly int MaxLevel = 30;
    public static readonly int MaxMonster = 5;

    public static readonly int MinMatch = 2;
    /// <summary>
    /// The border pool's starting size; it grows for larger groups.
    /// </summary>
    public static readonly int MaxMatch = 20;
    public static readonly int MinCombo = 5;

    public static readonly int CellBonus = 10;
    public static readonly int ClearBonus = 1000;

    /// <summary>
    /// A release later than this after the press keeps the group highlighted instead of removing it.
    /// </summary>
    public static readonly float TouchDelayTime = 1.0f;
    public static readonly float ExplosionMinDelayTime = 0.0f;
    public static readonly float ExplosionMaxDelayTime = 0.2f;
    public static readonly float JokeMinDelayTime = 3.0f;
    public static readonly float JokeMaxDelayTime = 6.0f;
    public static readonly float HintMinDelayTime = 8.0f;
    public static readonly float HintMaxDelayTime = 12.0f;
    public static readonly int HintWrongCount = 3;

    public static readonly int AdsMinLevel = 5;
    public static readonly int AdsMinPlayGame = 3;

    /// <summary>
    /// The average score is seeded from this level's target, and each loss moves it a quarter of the
    /// way to the score.
    /// </summary>
    public static readonly int AverageLevel = 3;
    public static readonly int AverageFactor = 4;

    public static readonly string AppURL = "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
    public static readonly string DeleteTitle = "New Game";
    public static readonly string DeleteMessage = "Your saved game will be lost. Start a new game?";
}
