/*
 * Drives the level editor scene through the test game's commands (click, type, press and release)
 * and checks the grid of rows and cells, the saved level JSON, and that the game and the preview
 * play what was edited. Open starts EditScene, can replace level_1001.json in the game's copy
 * first, then clicks a level key and waits for the editor to load. The helpers find rows by their
 * row number and cells by their index within a row, click cells at their screen position, and read
 * each input field's placeholder as the value it currently holds. Colours are compared as
 * six-digit hex, without alpha.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    const string Level1001 = "Assets/Game/Resources/MapConfig/level_1001.json";

    // The editor scene with the level of that key open.
    static TestGame Open(string key, string level1001 = null)
    {
        // The callback writes the given text over level_1001.json in the game's copy, so the level
        // is in place before the click opens it; null leaves the file as it is.
        TestGame game = new TestGame("EditScene", g => { if (level1001 != null) File.WriteAllText(Path.Combine(g.Root, Level1001), level1001); });
        game.Run("click " + key);
        game.Wait(1);
        return game;
    }
    static EditRow[] Rows() { return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<EditRow>()).ToArray(); }
    /// <summary>
    /// The row is chosen by mRow_Num, not by its place on screen, and the cell by its index among
    /// that row's EditItems.
    /// </summary>
    static EditItem Item(int row, int cell) { return Rows().First(r => r.mRow_Num == row).GetComponentsInChildren<EditItem>()[cell]; }
    static Image Part(EditItem item, string name) { return WJUtils.FindComponent<Image>(item.gameObject, name); }
    static string Placeholder(TestGame game, string field) { return WJUtils.FindComponent<Text>(game.Find<InputField>(field).gameObject, "Placeholder").text; }

    // Clicks a cell at its place on the screen (every cell has the same names).
    static void ClickCell(TestGame game, int row, int cell)
    {
        Vector2 c = ((RectTransform)Item(row, cell).transform).ScreenRect().center;
        // The invariant culture keeps a dot as the decimal separator, so the press command parses
        // the same way in any locale.
        string at = string.Format(CultureInfo.InvariantCulture, "{0} {1}", c.x, c.y);
        game.Run("press " + at);
        game.Run("release " + at);
    }
    /// <summary>
    /// Each channel is rounded to 0..255 and printed as two hex digits; for example, (0.5, 1, 0)
    /// gives 127.5, rounded to 128, so 80FF00.
    /// </summary>
    static string Hex(Color c) { return ((int)Mathf.Round(c.r * 255)).ToString("X2") + ((int)Mathf.Round(c.g * 255)).ToString("X2") + ((int)Mathf.Round(c.b * 255)).ToString("X2"); }

    [Fact]
    public void EditedAndSavedLevelIsPlayedByTheGame()
    {
        using (TestGame game = Open("1001"))
        {
            game.Run("click Model_01");
            game.Run("type input_health 25");
            ClickCell(game, 4, 1);
            game.Run("click Model_03");
            game.Run("type input_health 150");
            ClickCell(game, 4, 3);
            game.Run("click Btn_Boss");
            game.Run("click boss_1003");
            game.Run("click boss_1012");
            game.Run("type input_health 300");
            ClickCell(game, 2, 0);
            game.Run("click btn_addrow");
            Assert.Equal(7, Rows().Length);
            // The added row is numbered 6, one above the previous top row, 5.
            Assert.Contains("row_num \"6\" @(80,1502)", game.Run("show"));
            game.Run("click btn_removerow");
            game.Wait(0.1f);
            Assert.Equal(6, Rows().Length);
            foreach (string input in new[] { "input_one 40", "input_two 80", "input_three 120", "input_max 150", "input_bullet 12" }) game.Run("type " + input);
            // The placeholder shows the last accepted value, 80.
            Assert.Equal("80", Placeholder(game, "input_two"));
            game.Run("click btn_save");

            string saved = File.ReadAllText(Path.Combine(game.Root, Level1001));
            // Each cell is saved under its row, with endlong holding its column index, so the
            // cells at columns 1 and 3 of row 4 come out with endlong 1 and 3.
            Assert.Contains("{\"row\":\"4\",\"data\":[{\"endlong\":\"1\",\"health\":\"25\",\"type\":\"1\"},{\"endlong\":\"3\",\"health\":\"150\",\"type\":\"3\"}]}", saved);
            Assert.Contains("{\"row\":\"2\",\"data\":[{\"endlong\":\"0\",\"health\":\"300\",\"boss\":\"1003\",\"type\":\"6\"}]}", saved);
            Assert.EndsWith("\"star_one\":40,\"star_two\":80,\"star_three\":120,\"star_max\":150,\"bullet\":12}", saved);

            game.Start("GameScene");
            game.Wait(1);
            string screen = game.Show();
            Assert.Contains("Model_Square(Clone)/tx_health \"25\"", screen);
            Assert.Contains("Model_Triangle_U_R(Clone)/tx_health \"150\"", screen);
            Assert.Contains("CH_02(Clone)/CH_02_Body [boss]", screen);
            game.Run("key e");
            Assert.Contains("1031 (button)", game.Run("show"));
        }
    }

    [Fact]
    public void PreviewPlaysTheEditedRowsAndReturnsToTheEditor()
    {
        using (TestGame game = Open("1002"))
        {
            game.Run("click Model_02");
            game.Run("type input_health 7");
            ClickCell(game, 0, 10);
            game.Run("click btn_preview");
            game.Wait(2);
            string screen = game.Show();
            Assert.DoesNotContain("Edit_MapEditor", screen);
            Assert.Contains("Model_Triangle_U_L(Clone)/tx_health \"7\"", screen);
            Assert.Contains("tx_count \"X5\"", screen);
            Assert.Contains("[MT] levelStart 0", game.Log);

            game.Run("click btn_back");
            game.Wait(1);
            screen = game.Show();
            Assert.Contains("tx_level \"1002\"", screen);
            Assert.DoesNotContain("Model_Triangle_U_L(Clone)", screen);
            Assert.Equal("edit_triangle_00", Part(Item(0, 10), "sp_Icon").sprite.name);

            game.Run("click btn_close");
            game.Wait(1);
            screen = game.Show();
            Assert.DoesNotContain("Edit_MapEditor", screen);
            Assert.Contains("1031 (button)", screen);
        }
    }

    [Fact]
    public void LoadAndGetJsonKeepRowsAcrossGaps()
    {
        string level = "{\"root\":[{\"row\":\"5\",\"data\":[{\"endlong\":\"0\",\"health\":\"3\",\"type\":\"2\"},{\"endlong\":\"10\",\"health\":\"45\",\"boss\":\"1002\",\"type\":\"6\"}]}," +
                       "{\"row\":\"2\",\"data\":[{\"endlong\":\"4\",\"health\":\"9\",\"type\":\"5\"}]}],\"star_one\":1,\"star_two\":2,\"star_three\":3,\"star_max\":4,\"bullet\":5}";
        using (TestGame game = Open("1001", level))
        {
            // Rows run from the highest saved row, 5, down to 0; rows 4, 3, 1 and 0, missing from
            // the file, are made with empty cells.
            Assert.Equal(new[] { 5, 4, 3, 2, 1, 0 }, Rows().Select(r => r.mRow_Num));
            Assert.Equal(EditMapEditor.CubeType.None, Item(3, 4).ItemType);
            Assert.Equal(EditMapEditor.CubeType.Boss, Item(5, 10).ItemType);
            Assert.Equal("4", Placeholder(game, "input_max"));
            // GetJson reproduces the loaded text exactly, so only filled cells are written and the
            // rows keep the order 5, then 2.
            Assert.Equal(level, game.Find<EditMapEditor>("Edit_MapEditor(Clone)").GetJson());
        }
        using (TestGame game = Open("1031"))
        {
            // A level with no rows gives 20 empty rows, numbered 19 down to 0.
            Assert.Equal(Enumerable.Range(0, 20).Reverse(), Rows().Select(r => r.mRow_Num));
            Assert.Equal("{\"root\":[],\"star_one\":99,\"star_two\":99,\"star_three\":99,\"star_max\":99,\"bullet\":50}", game.Find<EditMapEditor>("Edit_MapEditor(Clone)").GetJson());
        }
    }

    [Fact]
    public void CellColourFollowsHealthBandsUpperInclusive()
    {
        using (TestGame game = Open("1031"))
        {
            (int health, string colour)[] bands = { (20, "BEC3C7"), (21, "1BBC9B"), (40, "1BBC9B"), (41, "53C5E7"), (70, "53C5E7"), (71, "F6A0BB"),
                (100, "F6A0BB"), (101, "F39C11"), (130, "F39C11"), (131, "D25400"), (160, "D25400"), (161, "C1392B"), (200, "C1392B"), (201, "8D44AD") };
            // Each pair straddles a band edge: 20 is still grey and 21 already green, so every
            // band includes its upper bound.
            game.Run("click Model_01");
            for (int i = 0; i < bands.Length; i++)
            {
                game.Run("type input_health " + bands[i].health);
                // Health i goes into row i at column 5, so each band is checked on its own cell.
                ClickCell(game, i, 5);
                Assert.Equal(bands[i].colour, Hex(Part(Item(i, 5), "sp_Icon").color));
            }
            game.Run("click Btn_Boss");
            game.Run("click boss_1001");
            ClickCell(game, 19, 0);
            Image boss = Part(Item(19, 0), "sp_boss");
            Assert.True(boss.gameObject.activeSelf);
            Assert.False(Part(Item(19, 0), "sp_Icon").gameObject.activeSelf);
            // The boss cell takes the colour of the last health typed (201, purple) at half alpha
            // and hides the normal icon.
            Assert.Equal(("8D44AD", 0.5f), (Hex(boss.color), boss.color.a));
        }
    }

    [Fact]
    public void TextThatIsNotANumberKeepsTheOldValue()
    {
        using (TestGame game = Open("1002"))
        {
            string[] fields = { "input_health", "input_one", "input_two", "input_three", "input_max", "input_bullet" };
            string[] before = fields.Select(f => Placeholder(game, f)).ToArray();
            // 1x is not a number, so every field keeps the value it held before.
            foreach (string f in fields) game.Run("type " + f + " 1x");
            Assert.Equal(before, fields.Select(f => Placeholder(game, f)));
            Assert.Equal(new[] { "99", "20", "30", "50", "60", "5" }, before);
            game.Run("click Model_01");
            ClickCell(game, 0, 0);
            // The new cell takes the kept health, 99, and the stars and bullet count keep their
            // earlier values.
            Assert.EndsWith("{\"row\":\"0\",\"data\":[{\"endlong\":\"0\",\"health\":\"99\",\"type\":\"1\"}]}],\"star_one\":20,\"star_two\":30,\"star_three\":50,\"star_max\":60,\"bullet\":5}",
                game.Find<EditMapEditor>("Edit_MapEditor(Clone)").GetJson());
        }
    }
}
