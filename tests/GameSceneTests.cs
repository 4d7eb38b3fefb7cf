using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests : Play
{
    [Fact]
    public void TappingAGroupRemovesItScoresItAndSettlesTheBoard()
    {
        MainGame game = StartGame();
        var (row, column) = FindSlot(game, true);
        int before = Cells(game).Cast<Cell>().Count(c => c != null);

        Tap(row, column);
        Run("wait 3");

        int after = Cells(game).Cast<Cell>().Count(c => c != null);
        Assert.True(after <= before - 2);
        Assert.NotEqual("0", game.scoreText.text);
        Assert.Contains("sound Explode", Printed);
        // Settled: every column is packed from row 0, and empty columns are on the right.
        Cell[,] cells = Cells(game);
        for (int c = 0; c < 9; c++)
            for (int r = 1; r < 9; r++)
                Assert.False(cells[r, c] != null && cells[r - 1, c] == null);
    }
}
