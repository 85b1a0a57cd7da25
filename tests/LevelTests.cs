/*
 * Drives one level at a time through TestGame. Level writes a JSON level over level_1001 before
 * the game starts, and each test then sends input with Run (press, move, release, click) and lets
 * time pass with Wait. Assertions read the scene through All, Find and Show, and read side effects
 * through Log lines and PlayerPrefs. Row and Cell build the level JSON as plain strings, and
 * FireAt turns a world point into screen coordinates so a volley can aim at a block. The last
 * level test reads every shipped level file instead of writing one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    // A level of the editor's format, written over level 1001 (the first level of a fresh start) in the test's copy.
    static TestGame Level(string rows, int bullets, string stars = "\"star_one\":10,\"star_two\":29,\"star_three\":30,\"star_max\":60")
    {
        // The stars argument is spliced in raw, so it must be comma-separated JSON members with no
        // trailing comma; the default sets thresholds of 10, 29 and 30 with a max of 60.
        string json = "{\"root\":[" + rows + "]," + stars + ",\"bullet\":" + bullets + "}";
        // Writing inside beforeStart puts the file in place before the game starts and loads its
        // first level.
        TestGame game = new TestGame(beforeStart: g => File.WriteAllText(Path.Combine(g.Root, "Assets/Game/Resources/MapConfig/level_1001.json"), json));
        game.Wait(2);
        return game;
    }
    /// <summary>
    /// Every field is a JSON string, not a number: Cell(5, 1) gives
    /// {"endlong":"5","health":"1","type":"1"}. The type defaults to 1, and the shipped-level test
    /// counts type 6 as a boss.
    /// </summary>
    static string Row(int row, params string[] cells) { return "{\"row\":\"" + row + "\",\"data\":[" + string.Join(",", cells) + "]}"; }
    static string Cell(int endlong, int health, int type = 1) { return "{\"endlong\":\"" + endlong + "\",\"health\":\"" + health + "\",\"type\":\"" + type + "\"}"; }

    /// <summary>
    /// Searches beneath each of Engine.Roots, so a component is found wherever it sits in the
    /// hierarchy.
    /// </summary>
    static T[] All<T>() { return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).ToArray(); }
    static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    static string Text(TestGame game, string name) { return game.Find<UnityEngine.UI.Text>(name).text; }

    // Drags from the play area to the point and releases there: the volley goes toward it.
    static void FireAt(TestGame game, Vector3 world)
    {
        Vector3 s = Screen(world);
        // Invariant culture keeps a decimal point in the coordinates, so the command reads the
        // same in any locale.
        string at = string.Format(CultureInfo.InvariantCulture, "{0} {1}", s.x, s.y);
        // The press at 540 1000 only starts the drag in the play area; the aim comes from the
        // release point.
        game.Run("press 540 1000");
        game.Run("move " + at);
        game.Run("release " + at);
    }
    static Transform Cannon() { return All<Transform>().First(t => t.name == "gunsight"); }

    [Fact]
    public void DragShowsAimLineReflectedOffTheWall()
    {
        using (TestGame game = Level(Row(9, Cell(0, 5)), 1))
        {
            game.Run("press 540 1000");
            game.Run("move 1000 900");
            string screen = game.Show();
            Assert.Contains("[MT] levelStart 1", game.Log);
            // The aim line is drawn as 20 segments named line_00 and up, so counting them in the
            // Show output checks the whole line is there.
            Assert.Equal(20, screen.Split('\n').Count(l => l.StartsWith("gunsightLine/line_00")));
            Transform cube2 = All<Transform>().First(t => t.name == "Cube2");
            Assert.True(cube2.gameObject.activeSelf);
            // With the drag toward screen x 1000, the line bounces off the right wall, and the
            // reflected piece points back toward negative x while still moving forward in z.
            Assert.True(cube2.forward.x < 0 && cube2.forward.z > 0);
            game.Run("release 1000 900");
        }
    }

    [Fact]
    public void VolleyBreaksBlocksScoresByRankAndLightsStars()
    {
        // Row 4 holds a health-1 block at endlong 5, and row 3 holds another at endlong 5 plus a
        // health-9 block at endlong 0. The level gives two bullets.
        using (TestGame game = Level(Row(4, Cell(5, 1)) + "," + Row(3, Cell(5, 1), Cell(0, 9)), 2))
        {
            FireAt(game, All<CubeControl>().First(c => c.transform.position.x == 0).transform.position);
            // Right after the release the counter still reads the level's two bullets.
            Assert.Equal("X2", Text(game, "tx_count"));
            game.Wait(0.5f);
            // The two health-1 blocks break in one volley for 10 and then 20 points, so the score
            // is 30. The health-9 block is the one left.
            Assert.Equal("30", Text(game, "tx_scores"));
            Assert.Single(All<CubeControl>());
            Assert.Equal("star_on", game.Find<Animator>("node_01").CurrentState);
            Assert.Null(game.Find<Animator>("node_02").CurrentState);
            Assert.Contains("[sound] effect crash", game.Log);
        }
    }

    [Fact]
    public void RoundEndMovesCannonToFirstLandingAndStepsRows()
    {
        using (TestGame game = Level(Row(6, Cell(2, 50)), 3))
        {
            // Aims right of centre so the first bullet lands away from x 0, which the cannon must
            // then follow.
            FireAt(game, new Vector3(2.4f, 0, 10));
            game.Wait(6);
            Assert.NotEqual(0f, Cannon().position.x);
            Assert.Equal("X3", Text(game, "tx_count"));
            RowControl row = All<RowControl>().Single();
            // After the round, row 6 steps down to row 5, and its local z reads 6.
            Assert.Equal(5, row.RowNum);
            Assert.Equal(6f, row.transform.localPosition.z, 2);
            // Every bullet has gathered at the cannon's new x.
            Assert.All(All<Bullet>(), b => Assert.Equal(Cannon().position.x, b.transform.position.x, 2));
        }
    }

    [Fact]
    public void WinSavesGradeUnlocksNextLevelAndShowsResult()
    {
        // One health-1 block and one bullet against thresholds of 5, 50 and 60: the 10-point win
        // passes only star_one, so the grade is 1.
        using (TestGame game = Level(Row(3, Cell(5, 1)), 1, "\"star_one\":5,\"star_two\":50,\"star_three\":60,\"star_max\":60"))
        {
            FireAt(game, new Vector3(0, 0, 8));
            game.Wait(1);
            Assert.Contains("[sound] effect ribbon", game.Log);
            game.Wait(1.5f);
            // The end line carries the score of 10 among its fields.
            Assert.Contains(game.Log, l => l.StartsWith("[MT] levelEnd ") && l.EndsWith(" 1 1 10 1"));
            // The -1 default tells a missing key from a saved one: 1001 stores grade 1, and 1002
            // now exists at grade 0, meaning unlocked but not yet won.
            Assert.Equal(1, PlayerPrefs.GetInt("1001", -1));
            Assert.Equal(0, PlayerPrefs.GetInt("1002", -1));
            // Winning also moves the home level on to 1002 and unlocks the boss tied to 1001.
            Assert.Equal("1002", PlayerPrefs.GetString("GA-HomeMapTemplate", ""));
            Assert.True(GameArchives.IsUnLockBoss("1001"));
            Assert.NotNull(game.Find<MapResult>("MapResult(Clone)"));
        }
    }

    [Fact]
    public void BlockReachingDieEndsGameAndRestarts()
    {
        // A health-99 block already at row 0 survives the volley, so the row step takes it to the
        // die line.
        using (TestGame game = Level(Row(0, Cell(0, 99)), 1))
        {
            FireAt(game, new Vector3(3, 0, 10));
            game.Wait(5);
            Assert.Contains("[tips] Game Over", game.Log);
            Assert.Contains(game.Log, l => l.StartsWith("[MT] levelEnd ") && l.EndsWith(" 0 0 0 1"));
            game.Wait(2);
            // After the game-over pause the same level starts again, with its block back at row 0.
            Assert.Contains("[MT] levelStart 3", game.Log);
            Assert.Equal(0, All<RowControl>().Single().RowNum);
        }
    }

    [Fact]
    public void RecycleRecallsVolleyAndStepsRows()
    {
        // The row-8 block has health 50 and the level gives 5 bullets. The recycle button only
        // appears while the volley is in flight.
        using (TestGame game = Level(Row(8, Cell(0, 50)), 5))
        {
            FireAt(game, new Vector3(4, 0, 10));
            game.Wait(0.4f);
            Assert.Contains("btn_recycle [btn_recycle] (button)", game.Show());
            game.Run("click btn_recycle");
            // Recycling stops every bullet at once.
            Assert.All(All<Bullet>(), b => Assert.Equal(Vector3.zero, b.sRigidbody.velocity));
            game.Wait(1);
            // The round still ends as a normal one would: the row steps from 8 to 7, all 5 bullets
            // return to the cannon, and the button goes away.
            Assert.Equal(7, All<RowControl>().Single().RowNum);
            Assert.Equal("X5", Text(game, "tx_count"));
            Assert.All(All<Bullet>(), b => Assert.Equal(Cannon().position, b.transform.position));
            Assert.DoesNotContain("btn_recycle", game.Show());
        }
    }

    [Fact]
    public void ResetEndsLevelAndStartsItAgain()
    {
        using (TestGame game = Level(Row(5, Cell(5, 3)), 1))
        {
            FireAt(game, new Vector3(0, 0, 8));
            game.Wait(3);
            game.Run("click btn_reset");
            // The end line for a reset carries a field of 4.
            Assert.Contains(game.Log, l => l.StartsWith("[MT] levelEnd ") && l.Contains(" 4 "));
            game.Wait(1);
            Assert.Contains("[MT] levelStart 4", game.Log);
            // Show writes each element as its name followed by its quoted text, so the second
            // space-separated field is the block's health. It reads 3 again after the volley's
            // damage, because the level was rebuilt.
            Assert.Equal("\"3\"", game.Show().Split('\n').First(l => l.Contains("tx_health")).Split(' ')[1]);
        }
    }

    [Fact]
    public void HealthPicksColourBandUpperInclusive()
    {
        // Each pair sits on either side of a band edge: 20 gives colour 00 and 21 gives 01, 70
        // gives 02 and 71 gives 03, 200 gives 06 and 201 gives 07. Each band includes its upper
        // bound.
        int[] health = { 20, 21, 70, 71, 200, 201 };
        // The cells sit at endlong 0, 2, 4 and so on, so sorting by x puts the cubes back in the
        // order of the health array.
        using (TestGame game = Level(Row(5, health.Select((h, i) => Cell(i * 2, h)).ToArray()), 1))
        {
            CubeControl[] cubes = All<CubeControl>().OrderBy(c => c.transform.position.x).ToArray();
            Func<CubeControl, string> mesh = c => WJUtils.FindComponent<MeshRenderer>(c.gameObject, "mesh").material.name;
            Assert.Equal(new[] { "mesh_color_00", "mesh_color_01", "mesh_color_02", "mesh_color_03", "mesh_color_06", "mesh_color_07" }, cubes.Select(mesh));
            // Health 20 drops to 19 and stays inside band 00. Health 21 drops to 20 and crosses
            // into it.
            cubes[0].ChangeHealth(-1);
            cubes[1].ChangeHealth(-1);
            // Only the cube whose band changed shows the bruise material, and after a second it
            // settles on its new colour.
            Assert.Equal(new[] { "mesh_color_00", "bruise" }, cubes.Take(2).Select(mesh));
            game.Wait(1);
            Assert.Equal("mesh_color_00", mesh(cubes[1]));
        }
    }

    // The shipped levels: a win that breaks one block a volley (10 a block, 500 a boss) passes star_one only; one
    // that breaks all the blocks in a volley (10, 20, 30…) passes star_three. The later levels show the bands above 20.
    [Fact]
    public void ShippedLevelsGradeByBlocksBrokenInOneVolleyAndShowHigherBands()
    {
        using (TestGame game = new TestGame())
        {
            int[] health = { };
            foreach (string file in Directory.GetFiles(Path.Combine(game.Root, "Assets/Game/Resources/MapConfig"), "level_*.json"))
            {
                LitJson.JsonData level = LitJson.JsonMapper.ToObject(File.ReadAllText(file));
                // Flattens every row's data array into one list of cells.
                LitJson.JsonData[] cells = Enumerable.Range(0, level["root"].Count).SelectMany(r => Enumerable.Range(0, level["root"][r]["data"].Count).Select(c => level["root"][r]["data"][c])).ToArray();
                int bosses = cells.Count(c => (string)c["type"] == "6"), blocks = cells.Length - bosses;
                // The lowest win breaks one block a volley, scoring 10 each; the best breaks all n
                // blocks in one volley, scoring 10 + 20 + … + 10n = 10·n(n+1)/2. Each boss adds
                // 500 to both. For example, 3 blocks and no boss give 30 and 60.
                int lowest = 10 * blocks + 500 * bosses, best = 10 * blocks * (blocks + 1) / 2 + 500 * bosses;
                int[] stars = new[] { "star_one", "star_two", "star_three" }.Select(k => (int)level[k]).ToArray();
                // Passing the file path as the message names the level that fails.
                Assert.True(stars[0] < lowest && lowest <= stars[1] && stars[1] <= stars[2] && stars[2] < best && stars[2] <= (int)level["star_max"], file);
                // Boss health is left out, so only block health feeds the band checks below.
                health = health.Concat(cells.Where(c => (string)c["type"] != "6").Select(c => int.Parse((string)c["health"]))).ToArray();
            }
            // Across all shipped levels, at least one block falls in (20, 40] and one in (40, 70].
            Assert.Contains(health, h => h > 20 && h <= 40);
            Assert.Contains(health, h => h > 40 && h <= 70);
        }
    }

    [Fact]
    public void BossShrinksByStagesInOrderAndBreaksForFiveHundred()
    {
        // A type-6 cell with health 8 is the boss.
        string boss = "{\"endlong\":\"5\",\"health\":\"8\",\"boss\":\"1001\",\"type\":\"6\"}";
        using (TestGame game = Level(Row(6, boss) + "," + Row(6 + 1, Cell(0, 9)), 1))
        {
            BossControl control = All<BossControl>().Single();
            game.Run("press 540 1000"); // the level's screen opens; the button stays down, so nothing fires
            // Applies the damage, then waits half a second so the scale change has time to play
            // out.
            float Scale(int change) { control.ChangeHealth(change); game.Wait(0.5f); return control.transform.localScale.x; }
            // Health goes 8 to 6, then 3, then 2, and the scale steps 10 to 9, 7, then 5. The boss
            // bar's number follows the health.
            Assert.Equal(9f, Scale(-2), 2);
            Assert.Equal("6", Text(game, "Text"));
            Assert.Equal(7f, Scale(-3), 2);
            Assert.Equal(5f, Scale(-1), 2);
            // The last 2 points break the boss.
            control.ChangeHealth(-2);
            game.Wait(0.1f);
            Assert.Empty(All<BossControl>());
            Assert.DoesNotContain(" Text \"", game.Show()); // the boss bar's number hides with its slider
            // Breaking the boss scores 500.
            Assert.Equal("500", Text(game, "tx_scores"));
            Assert.NotNull(game.Find<ParticleSystem>("BZ_CH_10(Clone)"));
        }
        using (TestGame game = Level(Row(6, boss), 1))
        {
            BossControl control = All<BossControl>().Single();
            // Taking all 5 points in one hit, instead of 2 then 3, plays the hit animation.
            control.ChangeHealth(-5);
            Assert.Equal("hit", game.Find<Animator>("CH_10_Hit").CurrentState);
            game.Wait(0.5f);
            // Half a second after that single hit the scale still reads 10.
            Assert.Equal(10f, control.transform.localScale.x, 2);
        }
    }

    [Fact]
    public void PlayTimeLeavesOutTimeAwayWithinTheLevel()
    {
        using (TestGame game = Level(Row(5, Cell(5, 3)), 1))
        {
            DateTime now = DateTime.Now;
            // The level started 120 s ago. Of the listed times, only the gap from 100 to 70
            // seconds ago falls after that start, so the logged play time comes out near 120 − 30
            // = 90.
            GameArchives.s_start_game_time = now.AddSeconds(-120);
            GameArchives.BackstageOperationTimes = new System.Collections.Generic.List<DateTime>
                { now.AddSeconds(-500), now.AddSeconds(-100), now.AddSeconds(-70), now.AddSeconds(-300), now.AddSeconds(-250) };
            game.Run("press 540 1000");
            game.Wait(1);
            game.Run("release 540 1000");
            game.Run("click btn_reset");
            string end = game.Log.Last(l => l.StartsWith("[MT] levelEnd "));
            // The third space-separated field of the end line is the play time.
            Assert.InRange(double.Parse(end.Split(' ')[2], CultureInfo.InvariantCulture), 89.0, 92.0);

            game.Wait(2);
            now = DateTime.Now;
            // Here the away times cover most of the ten seconds since start, and the end line
            // reports a play time of 0 followed by the reset's 4.
            GameArchives.s_start_game_time = now.AddSeconds(-10);
            GameArchives.BackstageOperationTimes = new System.Collections.Generic.List<DateTime>
                { now, now.AddSeconds(-9), now.AddSeconds(-1), now.AddSeconds(-9), now.AddSeconds(-1) };
            game.Run("click btn_reset");
            Assert.StartsWith("[MT] levelEnd 0 4 ", game.Log.Last(l => l.StartsWith("[MT] levelEnd ")));
        }
    }
}
