using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests : Play
{
    /// <summary>
    /// Counts the slots that hold a tile.
    /// </summary>
    private static int Count(MainGame game) => Cells(game).Cast<Cell>().Count(c => c != null);

    [Fact]
    public void ALevelStartsFromTheTableWithItsIntroAndThenTakesInput()
    {
        Engine.LoadScene(Constants.Menu);
        Run("wait 4", "click Play", "wait 2");
        IgnoreRaycast input = Find<IgnoreRaycast>();
        // Input stays blocked while the level intro shows the level and its target.
        Assert.False(input.interactable);
        Target intro = Find<Target>();
        Assert.Equal("Level 1", ((UnityEngine.UI.Text)Get(intro, "_levelText")).text);
        Assert.Equal("400", ((UnityEngine.UI.Text)Get(intro, "_targetText")).text);

        Run("wait 2");
        MainGame game = Find<MainGame>();
        Assert.True(input.interactable);
        Assert.Null(Find<Target>());
        // A 9 by 9 board starts full, using only the first three cell types.
        Assert.Equal(81, Count(game));
        Assert.All(Cells(game).Cast<Cell>(), c => Assert.True((int)c.Type < 3));
    }

    [Fact]
    public void TappingAGroupRemovesItScoresItAndSettlesTheBoard()
    {
        MainGame game = StartGame();
        var (row, column) = FindSlot(game, true);
        int before = Count(game);

        Tap(row, column);
        Run("wait 3");

        // A removed group holds at least two tiles.
        Assert.True(Count(game) <= before - 2);
        Assert.NotEqual("0", game.scoreText.text);
        Assert.Contains("sound Explode", Printed);
        Cell[,] cells = Cells(game);
        // Row 0 is the bottom, so after settling no tile may sit above an empty slot in its
        // column.
        for (int c = 0; c < 9; c++)
            for (int r = 1; r < 9; r++)
                Assert.False(cells[r, c] != null && cells[r - 1, c] == null);
    }

    [Fact]
    public void TilesAboveFallAndEmptyColumnsSlideLeft()
    {
        // The last string is row 0. Removing the two 0s lets 1 and 2 fall one row. Column 1, left
        // empty, is closed by the 3s moving from columns 2 and 3 to 1 and 2. A pair scores 20.
        MainGame game = LoadBoard(0, "2........", "1........", "0033.....");
        Tap(0, 0);
        Run("wait 2.5");

        Cell[,] cells = Cells(game);
        Board board = Find<Board>();
        Assert.Equal(CellType.Monster1, cells[0, 0].Type);
        Assert.Equal(CellType.Monster2, cells[1, 0].Type);
        Assert.Equal(CellType.Monster3, cells[0, 1].Type);
        Assert.Equal(CellType.Monster3, cells[0, 2].Type);
        Assert.Null(cells[0, 3]);
        Assert.Equal(board.GetPosition(1, 0), cells[1, 0].transform.position);
        Assert.Equal(board.GetPosition(0, 2), cells[0, 2].transform.position);
        Assert.Equal(2, cells[0, 2].Column);
        Assert.Equal("20", game.scoreText.text);
    }

    [Fact]
    public void AGroupStaysSelectedWhenReleasedLateOrOutsideIt()
    {
        MainGame game = LoadBoard(0, "11.......", "00.......");
        Vector3 p = ScreenOf(0, 0);
        // A press held for 1.5 seconds selects the group without removing it, and so does a
        // release over another cell.
        Run($"press {p.x} {p.y}", "wait 1.5", $"release {p.x} {p.y}");
        Assert.Equal(4, Count(game));
        Assert.Equal("select", State(Cells(game)[0, 0]));

        Vector3 q = ScreenOf(1, 0);
        Run($"press {p.x} {p.y}", $"release {q.x} {q.y}", "wait 1");
        Assert.Equal(4, Count(game));

        Tap(0, 1);
        Run("wait 1");
        Assert.Equal(2, Count(game));
    }

    [Fact]
    public void WrongPicksBringTheHintAfterSeveralTries()
    {
        MainGame game = LoadBoard(0, "1.2......", "0033.....");
        // The lone 1 is a wrong pick. One tap short of HintWrongCount shows no hint yet.
        for (int i = 0; i < Settings.HintWrongCount - 1; i++)
            Tap(1, 0);
        Assert.Contains("sound SelectWrong", Printed);
        Assert.DoesNotContain(Cells(game).Cast<Cell>(), c => c != null && State(c) == "hint");

        Tap(1, 0);
        Run("wait 0.1");
        Cell[,] cells = Cells(game);
        // The hint may mark either pair: the 0s at column 0 or the 3s at column 2.
        Assert.True(State(cells[0, 0]) == "hint" || State(cells[0, 2]) == "hint");
    }

    [Fact]
    public void IdleTilesJokeAndAHintShowsAfterAWhile()
    {
        MainGame game = LoadBoard(0, "1122.....", "0033.....");
        bool joked = false;
        // The frame count covers the longest joke delay with 5 frames to spare, and the loop stops
        // at the first joke.
        for (int i = 0; i < Settings.JokeMaxDelayTime / Engine.FrameTime + 5 && !joked; i++)
        {
            Engine.Step();
            joked = Cells(game).Cast<Cell>().Any(c => c != null && State(c) == "joke");
        }
        Assert.True(joked);

        Run("wait " + Settings.HintMaxDelayTime);
        // A hint marks exactly one group, here a pair.
        Assert.Equal(2, Cells(game).Cast<Cell>().Count(c => c != null && State(c) == "hint"));
    }

    [Fact]
    public void ReachingTheTargetFliesTheCompleteBadgeToIt()
    {
        // 390 plus a pair's 20 reaches the level 1 target of 400.
        MainGame game = LoadBoard(390, "1........", "00.2.....");
        Tap(0, 0);
        Run("wait 0.1");

        Assert.Contains(game.scoreParent.Cast<Transform>(), t => t.name == "Complete(Clone)");

        Run("wait 2");
        Animator target = (Animator)Get(game, "_targetAnimator");
        Assert.True(target.GetCurrentAnimatorStateInfo(0).IsName("finish"));
        Assert.Contains("sound MissionComplete", Printed);
        Assert.DoesNotContain(game.scoreParent.Cast<Transform>(), t => t.name == "Complete(Clone)");
    }

    [Fact]
    public void WithNoGroupLeftEachTileGivesItsBonusAndALowScoreLoses()
    {
        GamePrefs.AdsEnabled = true;
        // Once the 0s go, no group is left among 1 to 4. Each of the four gives CellBonus, and the
        // total stays below the target.
        MainGame game = LoadBoard(0, "001234...");
        Tap(0, 0);
        Run("wait 4");

        Assert.Equal(0, Count(game));
        Assert.Equal(Helper.ToScoreString(20 + 4 * Settings.CellBonus), game.scoreText.text);
        Assert.Equal(4, Printed.Split("sound Bonus").Length - 1);
        LosePopup lose = Find<LosePopup>();
        Assert.NotNull(lose);
        // At level 1 no video is offered.
        Assert.Null(lose.VideoCallback);
        Assert.Equal(1, GamePrefs.Level);
        Assert.Equal(1, GamePrefs.LoseLevel);
        int seed = new Config().GetTarget(Settings.AverageLevel);
        Assert.Equal((seed * 3 + 60) / 4, GamePrefs.AverageScore);
        Assert.Contains("ad: banner hidden", Printed);
    }

    [Fact]
    public void AHintSplitByTheLastRemovalIsNotCheckedOnceTheBonusHasTakenItsTiles()
    {
        MainGame game = LoadBoard(0, "33.......", "20.......", "10.......");
        // With this seed the hint's random search finds the pair of 3s first.
        UnityEngine.Random.InitState(5);
        for (int i = 0; i < Settings.HintWrongCount; i++)
            Tap(1, 0);
        Run("wait 0.1");
        Assert.Equal("hint", State(Cells(game)[2, 0]));

        // Removing the 0s in column 1 drops the top 3 to row 0, splitting the hinted pair and
        // leaving no group. Waiting past the hint delay must still reach the lose popup.
        Tap(0, 1);
        Run("wait " + (Settings.HintMaxDelayTime + 2));
        Assert.NotNull(Find<LosePopup>());
    }

    [Fact]
    public void ClearingTheBoardGivesTheClearBonusWithTheJumpingMonstersAndWins()
    {
        MainGame game = LoadBoard(0, "00.......");
        Tap(0, 0);
        Run("wait 1.5");
        Assert.Contains(Find<Board>().transform.Cast<Transform>(), t => t.name == "JumpMonster(Clone)");
        Run("wait 3");

        Assert.Equal(Helper.ToScoreString(20 + Settings.ClearBonus), game.scoreText.text);
        Assert.NotNull(Find<WinPopup>());
        Assert.Equal(2, GamePrefs.Level);
        Assert.Equal(1020, GamePrefs.LastLevelScore);
        GameData saved = GameData.Load(Constants.SaveFileName);
        Assert.Equal(2, saved.Level);
        // After a win no board is saved to resume.
        Assert.Null(saved.Cells);
    }

    [Fact]
    public void WinsNextShowsAnInterstitialThenTheNextLevel()
    {
        GamePrefs.AdsEnabled = true;
        // 400 plus the pair's 20 reaches the target, so this is a win.
        LoadBoard(400, "00.......");
        Tap(0, 0);
        Run("wait 5", "click Next", "wait 0.2");
        Assert.Contains("ad: interstitial shown", Printed);
        Assert.Equal(Constants.MainGame, Engine.Scene);

        Run("wait 2");
        MainGame game = Find<MainGame>();
        Assert.Equal("02", game.levelText.text);
        Assert.NotNull(Find<Target>());
    }

    [Fact]
    public void ALossOffersTheVideoWhenAllowedAndAWatchedVideoReplaysTheLevel()
    {
        LosePopup lose = LoseLevelFourWithTheVideoAllowed();
        Assert.NotNull(lose.VideoCallback);
        Assert.Equal(4, GamePrefs.LoseLevel);
        Assert.Equal(1, GamePrefs.Level);

        Run("click Video", "wait 1");
        Assert.Contains("ad: rewarded video shown", Printed);
        Assert.Contains("Video Ads / Level 4 / Watch", Printed);
        Assert.True(GamePrefs.VideoWatched);
        Assert.Equal(4, GamePrefs.Level);
        // The watched video restores the level and the score kept in LastLevelScore.
        Assert.Equal("1,800", Find<MainGame>().scoreText.text);
    }

    private LosePopup LoseLevelFourWithTheVideoAllowed()
    {
        GamePrefs.AdsEnabled = true;
        // These values make the video allowed. The row has no two alike, so the level is lost at
        // once.
        GamePrefs.Level = GamePrefs.LastLevel = 4;
        GamePrefs.LastLevelScore = 1800;
        LoadBoard(1800, "0123.....");
        Run("wait 3");
        return Find<LosePopup>();
    }

    [Fact]
    public void ASkippedVideoLeavesTheLosePopupWithoutItsVideoButton()
    {
        // Set before losing, so the offered video is skipped.
        GoogleMobileAds.Api.RewardBasedVideoAd.SkipVideos = true;
        LosePopup lose = LoseLevelFourWithTheVideoAllowed();
        Run("click Video", "wait 1");

        Assert.Same(lose, Find<LosePopup>());
        Assert.Null(lose.VideoCallback);
        Assert.Contains("Video Ads / Level 4 / Skip", Printed);
        Assert.False(GamePrefs.VideoWatched);
    }

    [Fact]
    public void TheLosePopupReplaysFromLevelOneOrGoesToTheMenu()
    {
        LoadBoard(0, "0123.....");
        Run("wait 3", "click Replay", "wait 0.1");
        Assert.Equal(Constants.MainGame, Engine.Scene);
        Assert.Equal(1, GamePrefs.Level);
        Assert.Equal("0", Find<MainGame>().scoreText.text);

        LoadBoard(0, "0123.....");
        Run("wait 3", "click Menu", "wait 0.1");
        Assert.Equal(Constants.Menu, Engine.Scene);
    }

    [Fact]
    public void PauseStopsTheBoardUntilResumed()
    {
        MainGame game = LoadBoard(0, "11.......", "00.......");
        // The second Pause click finds the popup already open and adds no other. Taps on the board
        // are ignored while paused.
        Run("click Pause", "wait 0.5", "click Pause");
        Assert.Contains("Pause is covered", Printed);
        Assert.Single(game.canvas.transform.Cast<Transform>(), t => t.name == "PausePopup(Clone)");
        Tap(0, 0);
        Run("wait 1");
        Assert.Equal(4, Count(game));

        Run("click Resume", "wait 0.5");
        Assert.Null(Find<PausePopup>());
        Tap(0, 0);
        Run("wait 1");
        Assert.Equal(2, Count(game));

        // Clicking the popup itself closes it and gives input back to the board.
        Run("click Pause", "wait 0.5", "click PausePopup(Clone)", "wait 0.5");
        Assert.Null(Find<PausePopup>());
        Assert.True(Find<Board>().Interactable);

        Run("click Pause", "wait 0.5", "click Menu", "wait 0.1");
        Assert.Equal(Constants.Menu, Engine.Scene);
        // Going to the menu saves the board. Saved cells use -1 for an empty slot.
        Assert.Equal(2, GameData.Load(Constants.SaveFileName).Cells.Cast<int>().Count(t => t >= 0));
    }

    [Fact]
    public void LeavingTheAppSavesTheBoard()
    {
        LoadBoard(50, "11.......", "00.......");
        Run("pause");
        GameData saved = GameData.Load(Constants.SaveFileName);
        Assert.Equal(50, saved.Score);
        // The saved value of a tile is its digit in the board strings.
        Assert.Equal(1, saved.Cells[1, 0]);
        Assert.Equal(-1, saved.Cells[0, 2]);

        Run("resume");
        Assert.Contains("facebook: app activated", Printed);
        Tap(0, 0);
        Run("wait 2", "quit");
        Assert.Equal(2, GameData.Load(Constants.SaveFileName).Cells.Cast<int>().Count(t => t >= 0));
    }

    [Fact]
    public void TheBannerShowsInALevelOnlyAsTheAdSettingsAllow()
    {
        LoadBoard(0, "11.......", "00.......");
        Run("wait 1");
        Assert.DoesNotContain("banner shown", Printed);

        GamePrefs.AdsEnabled = true;
        LoadBoard(0, "11.......", "00.......");
        Run("wait 1");
        Assert.Contains("ad: banner shown", Printed);

        GamePrefs.AdsRemoved = true;
        // Only output printed after this point is checked for the banner.
        int shown = Printed.Length;
        GamePrefs.AdsEnabled = false;
        GamePrefs.Level = Settings.AdsMinLevel;
        // Two taps in that corner open the debug panel. Winning at AdsMinLevel turns ads on, but
        // with ads removed the banner is hidden.
        Run("tap 50 1870", "tap 50 1870", "gui Win");
        Assert.True(GamePrefs.AdsEnabled);
        Assert.Contains("ad: banner hidden", Printed.Substring(shown));
    }

    [Fact]
    public void ButtonPressesStopTheJokesAndReleasesStartThemAgain()
    {
        MainGame game = LoadBoard(0, "11.......", "00.......");
        ButtonHandler pause = Find<ButtonHandler>();
        pause.OnPointerDown(null);
        // -1 marks jokes stopped while a button is held.
        Assert.Equal(-1f, (float)Get(game, "_jokeTime"));
        pause.OnPointerUp(null);
        Assert.True((float)Get(game, "_jokeTime") >= Settings.JokeMinDelayTime);
    }

    [Fact]
    public void TheDebugPanelGoesToALevelAddsScoreAndEndsTheLevel()
    {
        GamePrefs.AdsEnabled = true;
        LoadBoard(0, "11.......", "00.......");
        // Going to level 5 starts the score at level 4's target.
        Run("tap 50 1870", "tap 50 1870", "type 5", "gui Go", "wait 0.1");
        Assert.Equal(5, GamePrefs.Level);
        Assert.Equal(new Config().GetTarget(4), GamePrefs.Score);

        Run("wait 4", "tap 50 1870", "tap 50 1870", "gui Add score");
        MainGame game = Find<MainGame>();
        // Add score adds 100.
        Assert.Equal(Helper.ToScoreString(new Config().GetTarget(4) + 100), game.scoreText.text);

        Run("gui Lose", "wait 1");
        LosePopup lose = Find<LosePopup>();
        Assert.NotNull(lose.VideoCallback);
        Run("gui Toggle Video");
        Assert.Null(lose.VideoCallback);
        Run("gui Replay", "wait 0.1");
        // A replay from a debug loss stays at the chosen level.
        Assert.Equal(5, GamePrefs.Level);

        Run("wait 4", "tap 50 1870", "tap 50 1870", "gui Clear", "wait 5");
        Assert.NotNull(Find<WinPopup>());
    }
}
