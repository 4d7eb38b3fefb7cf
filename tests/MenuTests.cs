/*
 * Checks the menu scene on first and later visits. This covers the entry animation that keeps
 * input off, the counter that switches ads on, continuing or replacing a saved board, the store
 * and cross-promotion links, and the hidden debug panel. SavedBoard supplies a fixed level-3 board
 * that the game scene later reads back. Tests act through engine commands and read results from
 * GamePrefs, the active scene and the printed log.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    private Menu OpenMenu()
    {
        Engine.LoadScene(Constants.Menu);
        return Find<Menu>();
    }

    private static GameData SavedBoard()
    {
        // Values form a checkerboard of 3x3 blocks: (r / 3 + c / 3) % 2 is 0 for rows 0-2, columns
        // 0-2 and 1 for rows 0-2, columns 3-5.
        GameData data = new GameData { Level = 3, Score = 900, Cells = new int[9, 9] };
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 9; c++)
                data.Cells[r, c] = (r / 3 + c / 3) % 2;
        return data;
    }

    [Fact]
    public void FirstVisitPopsTheButtonsInWithInputOffAndCountsTowardsAds()
    {
        Menu menu = OpenMenu();
        Run("click Play");
        // Right after loading, the buttons are still animating in, so the click is refused and
        // logged instead of starting a game.
        Assert.Contains("Play does not take input now", Printed);
        Assert.Equal(Vector3.zero, menu.playButton.transform.localScale);
        // At this moment the play button has zero scale and the button row sits 300 units below
        // its resting place; after four seconds both reach their final values.
        Assert.Equal(-300f, menu.buttons.GetComponent<RectTransform>().anchoredPosition.y);

        Run("wait 4");
        Assert.Equal(Vector3.one, menu.playButton.transform.localScale);
        Assert.Equal(0f, menu.buttons.GetComponent<RectTransform>().anchoredPosition.y, 3);
        Assert.True(menu.promoteButton.activeSelf);
        Assert.False(menu.newGameButton.activeSelf);
        Assert.Equal("highlight", menu.rateAnimator.runtimeAnimatorController.name);
        // A first visit raises PlayGame to 1, while a visit with MenuVisited already true leaves
        // it at 0, as the next test checks.
        Assert.Equal(1, GamePrefs.PlayGame);
        Assert.Contains("analytics: screen Menu", Printed);
        Assert.Contains("music BGM", Printed);
    }

    [Fact]
    public void ALaterVisitWithASaveOffersNewGame()
    {
        SavedBoard().Save(Constants.SaveFileName);
        // A save file plus an already-visited menu makes the menu skip the first-visit count and
        // offer New Game.
        GamePrefs.MenuVisited = true;

        Menu menu = OpenMenu();
        Run("wait 0.1");

        Assert.True(menu.newGameButton.activeSelf);
        Assert.Equal(0, GamePrefs.PlayGame);
        Assert.True(menu.titleAnimator.GetCurrentAnimatorStateInfo(0).IsName("loop"));
    }

    [Fact]
    public void AdsSwitchOnAfterEnoughFirstVisits()
    {
        // Each pass clears MenuVisited so that every load counts as a first visit; after
        // Settings.AdsMinPlayGame such loads, AdsEnabled must be true.
        for (int i = 0; i < Settings.AdsMinPlayGame; i++)
        {
            GamePrefs.MenuVisited = false;
            OpenMenu();
        }
        Assert.True(GamePrefs.AdsEnabled);
    }

    [Fact]
    public void PlayContinuesTheSavedBoard()
    {
        SavedBoard().Save(Constants.SaveFileName);
        OpenMenu();
        Run("wait 4", "click Play", "wait 4");

        MainGame game = Find<MainGame>();
        Assert.Equal(3, GamePrefs.Level);
        Assert.Equal("03", game.levelText.text);
        Assert.Equal("900", game.scoreText.text);
        Cell[,] cells = Cells(game);
        // Row 0, column 3 lies in block (0, 1), giving (0 + 1) % 2 = 1, shown as Monster1. Row 4,
        // column 4 lies in block (1, 1), giving 0, shown as Monster0.
        Assert.Equal(CellType.Monster1, cells[0, 3].Type);
        Assert.Equal(CellType.Monster0, cells[4, 4].Type);
    }

    [Fact]
    public void NewGameAsksFirstAndOnlyYesResetsProgress()
    {
        SavedBoard().Save(Constants.SaveFileName);
        GamePrefs.Level = 3;
        OpenMenu();
        // Answering No keeps the menu scene, the save file and level 3 untouched.
        Run("wait 4", "click New Game", "wait 1", "click No", "wait 1");
        Assert.Equal(Constants.Menu, Engine.Scene);
        Assert.NotNull(GameData.Load(Constants.SaveFileName));
        Assert.Equal(3, GamePrefs.Level);

        // No initial wait is needed here, because the menu has already been interactive since the
        // first round.
        Run("click New Game", "wait 1", "click Yes", "wait 1");
        Assert.Equal(Constants.MainGame, Engine.Scene);
        Assert.Equal(1, GamePrefs.Level);
        Assert.Null(GameData.Load(Constants.SaveFileName));
        Assert.Contains("Delete Game Data? / Click / Yes", Printed);
    }

    [Fact]
    public void RateOpensTheStoreAndEndsTheHighlight()
    {
        Menu menu = OpenMenu();
        Run("wait 4", "click Rate");
        Assert.Contains("open " + Settings.AppURL, Printed);
        Assert.True(GamePrefs.Rated);
        Assert.Equal("button", menu.rateAnimator.runtimeAnimatorController.name);
    }

    [Fact]
    public void CrossPromotionOpensTheOtherAppsStorePageUntilThatAppIsInstalled()
    {
        OpenMenu();
        Run("wait 4", "click Promote");
        const string store = "open https://play.google.com/store/apps/details?id=";
        // The package id is the text after the store prefix, up to the end of that printed line.
        string opened = Printed.Substring(Printed.IndexOf(store) + store.Length);
        string app = opened.Substring(0, opened.IndexOf('\n')).Trim();
        // store.Substring(5) drops the leading "open ", so the full store URL of the promoted app
        // is compared with this game's own URL.
        Assert.NotEqual(Settings.AppURL, store.Substring(5) + app);

        // Once the promoted package counts as installed, a freshly loaded menu hides the promote
        // button and records the install in GamePrefs.
        Engine.InstalledPackages.Add(app);
        Menu menu = OpenMenu();
        Assert.False(menu.promoteButton.activeSelf);
        Assert.True(GamePrefs.FruitLineInstalled);
    }

    [Fact]
    public void DebugPanelChangesThePreferences()
    {
        GamePrefs.Highscore = 500;
        GamePrefs.RatingShowed = true;
        GamePrefs.AverageScore = 1234;
        OpenMenu();
        // Two taps at screen point (50, 1870) open the debug panel. Its buttons are then pressed
        // by label with "gui" commands.
        Run("wait 4", "tap 50 1870", "tap 50 1870", "gui Enable Ads");
        Assert.True(GamePrefs.AdsEnabled);
        Run("gui Remove Ads");
        Assert.True(GamePrefs.AdsRemoved);
        Run("gui Add Ads", "gui Reset Highscore", "gui Reset Rating");
        Assert.False(GamePrefs.AdsRemoved);
        Assert.Equal(0, GamePrefs.Highscore);
        Assert.False(GamePrefs.RatingShowed);
        GamePrefs.VideoPopup = false;
        Run("gui Show Video popup", "gui Disable Ads");
        Assert.True(GamePrefs.VideoPopup);
        Assert.False(GamePrefs.AdsEnabled);
        // PlayGame, raised to 1 by this first visit, must be back at 0 after the panel's ad
        // toggles.
        Assert.Equal(0, GamePrefs.PlayGame);

        Run("gui Average Score", "wait 1");
        Assert.Equal("Average Score: 1234", Find<MessageBehaviour>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        Run("gui Clear data");
        // Clear data deletes the stored keys themselves, not just their values.
        Assert.False(PlayerPrefs.HasKey("AverageScore"));
    }
}
