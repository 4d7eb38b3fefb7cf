/*
 * Tests the game's standalone parts outside full play. These are the digit mesh, backdrop scaling,
 * the level table and random board filler, the array helpers, the colour adapters and sprite and
 * pivot geometry, the preference resets, saved game data, and the board's mapping of touches to
 * cells. Groups is the shared check for board generation: it flood-fills a grid and returns the
 * size of every 4-connected group of equal values. Those sizes are then compared with the counts
 * each level asks for.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : Play
{
    [Fact]
    public void NumberMeshDrawsOneUprightQuadADigitAroundItsPivot()
    {
        Engine.LoadScene(Constants.Menu);
        DigitAtlas atlas = ScriptableObject.CreateInstance<DigitAtlas>();
        Texture2D texture = new Texture2D(400, 60);
        for (int i = 0; i < 10; i++)
            atlas._digits[i] = Sprite.Create(texture, new Rect(i * 40, 0, 40, 60), new Vector2(0.5f, 0.5f), 100);
        GameObject go = new GameObject("number");
        MeshFilter filter = go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        NumberMesh number = go.AddComponent<NumberMesh>();
        number.atlas = atlas;
        // 123 has three digits, so the mesh has three quads of four vertices each, twelve in all.
        number.Number = 123;

        Vector3[] v = filter.mesh.vertices;
        Vector2[] uv = filter.mesh.uv;
        int[] triangles = filter.mesh.triangles;
        Assert.Equal(12, v.Length);
        for (int q = 0; q < 3; q++)
        {
            // Digit q + 1 spans its own fifth of the row and its own tenth of the texture.
            var quad = v.Skip(q * 4).Take(4).ToArray();
            // For q = 0 the quad runs from x = -0.6 to -0.2, so the three quads together span 1.2
            // units centred on the pivot.
            Assert.Equal(-0.6f + q * 0.4f, quad.Min(p => p.x), 4);
            Assert.Equal(-0.2f + q * 0.4f, quad.Max(p => p.x), 4);
            Assert.Equal(-0.3f, quad.Min(p => p.y), 4);
            Assert.Equal(0.3f, quad.Max(p => p.y), 4);
            for (int k = q * 4; k < q * 4 + 4; k++)
            {
                // Each corner carries the texture's corner of the same side: left u, top v and so on.
                Assert.Equal(v[k].x == quad.Min(p => p.x) ? (q + 1) / 10f : (q + 2) / 10f, uv[k].x, 4);
                Assert.Equal(v[k].y == quad.Max(p => p.y) ? 1f : 0f, uv[k].y, 4);
            }
        }
        for (int t = 0; t < triangles.Length; t += 3)
        {
            Vector3 a = v[triangles[t]], b = v[triangles[t + 1]], c = v[triangles[t + 2]];
            // A negative 2D cross product of edges ab and ac means clockwise winding, which Unity
            // draws as front-facing.
            Assert.True((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x) < 0, "clockwise");
        }

        number.Number = -1;
        // A negative number yields an empty mesh.
        Assert.Empty(filter.mesh.vertices);
    }

    [Theory]
    [InlineData(9, 16, 1.2f, 1.2f)]   // the minimum width fits: the scene's own backdrop
    [InlineData(4, 16, 1.2f, 1.2f)]   // the minimum height fits
    [InlineData(13, 16, 1f, 1f)]      // nothing fits: left as it is
    public void TheBackdropIsScaledToFitTheCamera(float minWidth, float minHeight, float scaleX, float scaleY)
    {
        Engine.LoadScene(Constants.Menu);
        GameObject prefab = Engine.Prefab("backdrop");
        prefab.AddComponent<SpriteRenderer>().sprite = Scenes.Blank("backdrop", 1200, 2000);
        Background background = prefab.AddComponent<Background>();
        // The four markers are placed symmetrically about the origin, so the region they bound is
        // minWidth wide and minHeight tall.
        background.minSizeLeft = new GameObject("l") { transform = { localPosition = new Vector3(-minWidth / 2, 0) } }.transform;
        background.minSizeRight = new GameObject("r") { transform = { localPosition = new Vector3(minWidth / 2, 0) } }.transform;
        background.minSizeTop = new GameObject("t") { transform = { localPosition = new Vector3(0, minHeight / 2) } }.transform;
        background.minSizeBottom = new GameObject("b") { transform = { localPosition = new Vector3(0, -minHeight / 2) } }.transform;
        GameObject go = Object.Instantiate(prefab);
        Run("wait 0.02");

        Assert.Equal(scaleX, go.transform.localScale.x, 3);
        Assert.Equal(scaleY, go.transform.localScale.y, 3);
        // After fitting, the Background component removes itself, so scaling happens once at
        // start.
        Assert.Null(go.GetComponent<Background>());
    }

    /// <summary>
    /// Uses an explicit stack instead of recursion, and marks each cell as seen when it is pushed
    /// so that no cell is counted twice. Sizes are listed in row-major order of each group's first
    /// cell, and lone cells count as groups of 1.
    /// </summary>
    private static List<int> Groups(int[,] cells)
    {
        int rows = cells.GetLength(0), columns = cells.GetLength(1);
        bool[,] seen = new bool[rows, columns];
        var sizes = new List<int>();
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < columns; c++)
            {
                if (seen[r, c]) continue;
                int size = 0;
                var stack = new Stack<(int, int)>();
                stack.Push((r, c));
                seen[r, c] = true;
                while (stack.Count > 0)
                {
                    var (r1, c1) = stack.Pop();
                    size++;
                    foreach (var (r2, c2) in new[] { (r1 + 1, c1), (r1 - 1, c1), (r1, c1 + 1), (r1, c1 - 1) })
                        if (r2 >= 0 && r2 < rows && c2 >= 0 && c2 < columns && !seen[r2, c2] && cells[r2, c2] == cells[r, c])
                        {
                            seen[r2, c2] = true;
                            stack.Push((r2, c2));
                        }
                }
                sizes.Add(size);
            }
        return sizes;
    }

    [Fact]
    public void EachLevelsBoardHasExactlyItsGroupsAndColours()
    {
        Config config = ScriptableObject.CreateInstance<Config>();
        foreach (int level in new[] { 1, 15, Settings.MaxLevel })
        {
            Config.Level table = config.GetLevel(level);
            int[,] cells = table.GetCells(Settings.Rows, Settings.Columns);
            Assert.All(cells.Cast<int>(), t => Assert.InRange(t, 0, table.Colors - 1));
            List<int> sizes = Groups(cells);
            for (int i = 0; i < table.Matches.Length; i++)
                Assert.Equal(table.Matches[i], sizes.Count(s => s == i + 2));
            // No group may be larger than the largest requested size, Matches.Length + 1; single
            // tiles are allowed.
            Assert.DoesNotContain(sizes, s => s > table.Matches.Length + 1);
        }
        Assert.True(config.GetTarget(2) > config.GetTarget(1));
        // Targets stop growing at MaxLevel: the level after it gets the same target.
        Assert.Equal(config.GetTarget(Settings.MaxLevel), config.GetTarget(Settings.MaxLevel + 1));
        Assert.True(config.GetScore(3) > config.GetScore(2));
    }

    [Fact]
    public void AFullBoardIsFilledTurnedAndStillKeepsItsGroupsApart()
    {
        MatchHelper helper = new MatchHelper();
        helper.Construct(6, 6);
        int[,] cells = null;
        // Fill may return null when it fails, so the same request is retried up to 500 times.
        for (int i = 0; i < 500 && cells == null; i++)
            cells = helper.Fill(new[] { 5, 4, 3 }, 4);
        Assert.NotNull(cells);
        List<int> sizes = Groups(cells);
        Assert.Equal(5, sizes.Count(s => s == 2));
        Assert.Equal(4, sizes.Count(s => s == 3));
        Assert.Equal(3, sizes.Count(s => s == 4));
        // Twenty pairs need 40 cells, more than 36, so Fill must give null.
        Assert.Null(helper.Fill(new[] { 20 }, 4));

        helper.Construct(4, 6);
        int filled = 0;
        for (int i = 0; filled < 8 && i < 2000; i++)
        {
            // Twelve pairs fill all 24 cells of the 4x6 grid exactly.
            cells = helper.Fill(new[] { 12 }, 5);
            if (cells == null) continue;
            filled++;
            Assert.Equal((4, 6), (cells.GetLength(0), cells.GetLength(1)));
            Assert.All(cells.Cast<int>(), t => Assert.InRange(t, 0, 4));
            Assert.Equal(12, Groups(cells).Count(s => s == 2));
        }
        Assert.Equal(8, filled);

        int[,] grid = { { 1, 2, 3 }, { 4, 5, 6 } };
        // RotateLeft turns the 2x3 grid into a 3x2 one whose first row is the old last column, 3
        // and 6.
        Assert.Equal(new[,] { { 3, 6 }, { 2, 5 }, { 1, 4 } }, ArrayHelper.RotateLeft(grid));
        Assert.Equal(new[,] { { 4, 1 }, { 5, 2 }, { 6, 3 } }, ArrayHelper.RotateRight(grid));
        Assert.Equal(new[,] { { 4, 5, 6 }, { 1, 2, 3 } }, ArrayHelper.UpsideDown(grid));
        int[] indices = ArrayHelper.GetIndices(10);
        ArrayHelper.Shuffle(indices);
        // After shuffling, the indices must still be exactly 0 to 9, with none lost or repeated.
        Assert.Equal(Enumerable.Range(0, 10), indices.OrderBy(i => i));
    }

    [Fact]
    public void ColourAdaptersAndRendererHelpersChangeWhatTheySay()
    {
        Engine.LoadScene(Constants.Menu);
        GameObject go = new GameObject("tinted");
        Renderer tinted = go.AddComponent<SpriteRenderer>();
        tinted.material.SetColor("_TintColor", new Color(1, 1, 1, 0.8f));
        GameObject child = new GameObject("child");
        child.transform.SetParent(go.transform);
        Renderer plain = child.AddComponent<SpriteRenderer>();
        TextMesh text = child.AddComponent<TextMesh>();

        RendererColor adapter = new RendererColor(tinted);
        adapter.SetAlphaByFactor(0.5f);
        // The factor multiplies the existing _TintColor alpha, 0.8 × 0.5 = 0.4, and leaves the
        // main colour's alpha at 1.
        Assert.Equal(0.4f, tinted.material.GetColor("_TintColor").a, 4);
        Assert.Equal(1f, tinted.material.color.a);
        // Passing true also applies the colour to child renderers and text meshes.
        adapter.SetRGB(new Vector3(0.1f, 0.2f, 0.3f), true);
        Assert.Equal(new Vector3(0.1f, 0.2f, 0.3f), adapter.GetRGB());
        Assert.Equal(0.2f, plain.material.color.g, 4);
        Assert.Equal(0.3f, text.color.b, 4);
        adapter.SetAlpha(0.25f, true);
        Assert.Equal(0.25f, plain.material.color.a);

        TextMeshRendererColor textAdapter = new TextMeshRendererColor(text);
        textAdapter.SetAlphaByFactor(0.5f);
        textAdapter.SetAlphaByFactor(0.5f);
        // The factor compounds: two halvings leave a quarter of the starting alpha.
        Assert.Equal(0.125f, textAdapter.GetAlpha(), 4);

        Sprite sprite = Sprite.Create(new Texture2D(200, 100), new Rect(100, 50, 50, 20), new Vector2(0, 0.5f), 100);
        sprite.GetVertices(out float left, out float top, out float right, out float bottom);
        // The 50x20-pixel sprite is 0.5 by 0.2 units at 100 pixels per unit. Its left-middle pivot
        // gives left 0, right 0.5, top 0.1 and bottom -0.1.
        Assert.Equal((0f, 0.1f, 0.5f, -0.1f), (left, top, right, bottom));
        sprite.GetUVs(out float uvLeft, out float uvTop, out float uvRight, out float uvBottom);
        // UVs are the rect divided by the texture size: u from 100/200 = 0.5 to 150/200 = 0.75,
        // and v from 50/100 = 0.5 to 70/100 = 0.7.
        Assert.Equal((0.5f, 0.7f, 0.75f, 0.5f), (uvLeft, uvTop, uvRight, uvBottom));

        Pivot.TopRight.GetVertices(40, 20, out left, out top, out right, out bottom);
        // A top-right pivot puts the box's top-right corner at the origin, so a 40x20 box spans x
        // from -40 to 0 and y from -20 to 0.
        Assert.Equal((-40f, 0f, 0f, -20f), (left, top, right, bottom));
        // For a 10x20 box, an upper-centre anchor gives (-5, -20) and a lower-right anchor gives
        // (-10, 0).
        Assert.Equal(new Vector2(-5, -20), TextAnchor.UpperCenter.GetAnchoredPosition(10, 20));
        Assert.Equal(new Vector2(-10, 0), TextAnchor.LowerRight.GetAnchoredPosition(10, 20));
    }

    [Fact]
    public void ResetResetLevelAndClearForgetWhatTheySay()
    {
        new GameData { Level = 4, Score = 10 }.Save(Constants.SaveFileName);
        GamePrefs.Level = 4;
        GamePrefs.Score = 1900;
        GamePrefs.LastLevel = 4;
        GamePrefs.LastLevelScore = 1500;
        GamePrefs.VideoWatched = true;
        GamePrefs.Highscore = 2000;

        GamePrefs.ResetLevel();
        // ResetLevel restarts at level 1 with score 0 and deletes the save file, but keeps the
        // last-level, last-score and video-watched records.
        Assert.Equal((1, 0, 4, 1500, true), (GamePrefs.Level, GamePrefs.Score, GamePrefs.LastLevel, GamePrefs.LastLevelScore, GamePrefs.VideoWatched));
        Assert.Null(GameData.Load(Constants.SaveFileName));

        GamePrefs.Reset();
        // Reset clears those records but keeps the highscore.
        Assert.Equal((1, 0, false, 2000), (GamePrefs.LastLevel, GamePrefs.LastLevelScore, GamePrefs.VideoWatched, GamePrefs.Highscore));

        GamePrefs.AverageScore = 10;
        GamePrefs.Clear();
        // After Clear the getters return their defaults: -1 for AverageScore and 0 for Highscore.
        Assert.Equal((-1, 0), (GamePrefs.AverageScore, GamePrefs.Highscore));
    }

    [Fact]
    public void GameDataKeepsABoardOrAWinsRecord()
    {
        Assert.Null(GameData.Load(Constants.SaveFileName));
        int[,] cells = new int[9, 9];
        // One empty slot (-1) and one non-zero colour check that both kinds of value survive a
        // save and load.
        cells[3, 4] = -1;
        cells[8, 0] = 4;
        Assert.True(new GameData { Level = 2, Score = 30, Cells = cells }.Save(Constants.SaveFileName));
        GameData board = GameData.Load(Constants.SaveFileName);
        Assert.Equal((2, 30), (board.Level, board.Score));
        Assert.Equal(cells, board.Cells);

        new GameData { Level = 3, Score = 40 }.Save(Constants.SaveFileName);
        // Saving without Cells overwrites the earlier board, so Cells loads as null.
        Assert.Null(GameData.Load(Constants.SaveFileName).Cells);
    }

    /// <summary>
    /// Records every press and release. Take is the value OnCellPressed returns, so the test
    /// decides whether the board accepts a press.
    /// </summary>
    private class Listener : IBoardEventListener
    {
        public List<string> Events = new List<string>();
        public bool Take = true;
        public bool OnCellPressed(int row, int column) { Events.Add($"press {row} {column}"); return Take; }
        public void OnCellReleased(int row, int column) => Events.Add($"release {row} {column}");
    }

    [Fact]
    public void TheBoardMapsTouchesToCells()
    {
        Engine.LoadScene(Constants.MainGame);
        Board board = Find<Board>();
        Listener listener = new Listener();
        board.EventListener = listener;
        float size = board.CellSize;
        // This point lies 0.01 units inside the lower-left corner of slot (2, 3).
        Vector3 corner = board.GetPosition(2, 3) - new Vector3(size / 2 - 0.01f, size / 2 - 0.01f, 0);

        board.OnTouchPressed(corner);
        // Moving one cell size to the right lands in column 4, so the release reports (2, 4).
        board.OnTouchReleased(corner + new Vector3(size, 0, 0));
        // A point left of column 0 is still passed on, as column -1.
        board.OnTouchPressed(board.GetPosition(0, 0) - new Vector3(size, 0, 0));
        listener.Take = false;
        board.OnTouchPressed(board.GetPosition(8, 8));
        // The listener declined this press, so the matching release is not delivered.
        board.OnTouchReleased(board.GetPosition(8, 8));
        listener.Take = true;
        board.Interactable = false;
        // With Interactable false, the press is ignored.
        board.OnTouchPressed(corner);

        Assert.Equal(new[] { "press 2 3", "release 2 4", "press 0 -1", "press 8 8" }, listener.Events);
    }
}
