/*
 * Drives whole screens through TestGame. Game seeds progress by saving a win with SaveGarde for
 * every level before the home level, can overwrite level files with Easy or Sturdy, then starts
 * the game. Win fires straight up until a MapResult appears. The tests cover the result screen,
 * the level list with its scrolling and boss choice, the pause and home settings panels, progress
 * kept across restarts, SaveGarde's bookkeeping and the ads paths. They check the game's log
 * lines, PlayerPrefs keys and Show's text, and several call Start again on the same game to see
 * state read back from PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    // One block of health 1 straight ahead: the first volley wins. Written into the test's copy as the editor saves levels.
    const string Easy = "{\"root\":[{\"row\":\"2\",\"data\":[{\"endlong\":\"5\",\"health\":\"1\",\"type\":\"1\"}]}],\"star_one\":5,\"star_two\":15,\"star_three\":25,\"star_max\":30,\"bullet\":3}";

    // One block of health 99: no volley breaks it.
    const string Sturdy = "{\"root\":[{\"row\":\"8\",\"data\":[{\"endlong\":\"5\",\"health\":\"99\",\"type\":\"1\"}]}],\"star_one\":5,\"star_two\":15,\"star_three\":25,\"star_max\":30,\"bullet\":3}";

    // A game whose home level is `home` (every level before it won through SaveGarde), with the levels `keys` replaced by `level`.
    static TestGame Game(string home, string level, params string[] keys)
    {
        // The files go in through beforeStart, so the chosen levels are already replaced when the
        // game loads them.
        TestGame game = new TestGame(beforeStart: g => { foreach (string k in keys) ResourceManager.CreateFile("Assets/Game/Resources/MapConfig/", "level_" + k, level); });
        // Saves grade 1 for every key from 1001 up to, but not including, home. For example, home
        // "1003" wins 1001 and 1002. This runs before Start, so the game opens with that progress.
        for (int k = 1001; k < int.Parse(home); k++) GameArchives.SaveGarde(MapTemplate.Tem(k.ToString()), 1);
        game.Start();
        game.Wait(1);
        return game;
    }

    // Fires straight up until the result screen comes.
    static MapResult Win(TestGame game)
    {
        // Tries up to three volleys, polling each for 300 frames of 1/60 s, which is five seconds.
        // If no result screen shows, it throws.
        for (int v = 0; v < 3; v++)
        {
            game.Run("press 540 1000"); game.Run("move 540 1200"); game.Run("release 540 1200");
            for (int f = 0; f < 300; f++)
            {
                game.Wait(1 / 60f);
                MapResult result = game.Find<MapResult>("MapResult(Clone)");
                if (result != null) return result;
            }
        }
        throw new Exception("no result screen");
    }

    static T In<T>(Component c, string name) where T : Component { return WJUtils.FindComponent<T>(c.gameObject, name); }
    static string Sprite(Component c, string name) { return In<Image>(c, name).sprite.name; }
    /// <summary>
    /// The fourth space-separated field of an end line is the end type, as in "levelEnd 0 4" for a
    /// reset.
    /// </summary>
    static bool LevelEnd(TestGame game, int type) { return game.Log.Any(l => l.StartsWith("[MT] levelEnd ") && l.Split(' ')[3] == type.ToString()); }

    [Theory]
    [InlineData("1001", "btn_next", "[MT] levelStart 5", "tx_level \"Level 2\"")]
    [InlineData("1010", "btn_next", "[MT] ads interstitial 3 3 NotReady", "tx_level \"Level 11\"")]
    [InlineData("1002", "btn_restart", "[MT] levelStart 6", "tx_level \"Level 2\"")]
    [InlineData("1002", "btn_back", null, "MapListPanel(Clone)")]
    [InlineData("1030", "btn_finish", null, "MapListPanel(Clone)")]
    public void ResultScreenShowsLevelAndStarsAndItsButtonsGoOn(string key, string button, string log, string screen)
    {
        // The home level is the one replaced by Easy, so the first volley wins it.
        using (TestGame game = Game(key, Easy, key))
        {
            MapTemplate temp = MapTemplate.Tem(key);
            MapResult result = Win(game);
            // The stars start off and light only after the fade-in.
            Assert.Equal("sp_star_off", Sprite(result, "star_00"));
            game.Wait(1); // the fade-in, on unscaled time, blocks input for 0.9 s
            // Easy's 10-point win passes star_one at 5 but not star_two at 15.
            Assert.Equal(new[] { "sp_star_on", "sp_star_off" }, new[] { Sprite(result, "star_00"), Sprite(result, "star_01") });
            Assert.Equal("Level " + temp.MapIndex, In<Text>(result, "tx_level").text);
            Assert.Equal(temp.IsBossMap, In<RectTransform>(result, "showboss").gameObject.activeSelf);
            if (temp.IsBossMap) Assert.Equal(BossTemplate.Tem(temp.UnLockBossID).IconName, Sprite(result, "bossIcon"));
            // Only 1030, the last level, swaps Next for Finish.
            Assert.Equal(key != "1030", In<Button>(result, "btn_next").gameObject.activeSelf);
            Assert.Equal(key == "1030", In<Button>(result, "btn_finish").gameObject.activeSelf);
            game.Run("click " + button);
            game.Wait(2);
            if (log != null) Assert.Contains(log, game.Log);
            // An ads line is logged only when Next is pressed from 1010. That interstitial is not
            // ready, and the game still goes on to Level 11.
            Assert.Equal(log != null && log.Contains("ads"), game.Logged("[MT] ads"));
            Assert.Contains(screen, game.Show());
        }
    }

    [Fact]
    public void LevelListShowsStarsAndBossesScrollsToCurrentAndStartsOnlyUnlockedLevels()
    {
        using (TestGame game = new TestGame())
        {
            // The first click is swallowed, so the list never opens.
            game.Run("click btn_maplist"); // during the home screen's entrance (0.9 s) input is blocked
            game.Wait(2);
            Assert.Null(game.Find<MapListPanel>("MapListPanel(Clone)"));
            // Wins 1001 through 1010, with 2 stars on 1001, which makes 1011 (list item 10) the
            // home level. Start then reloads this progress.
            for (int k = 1001; k <= 1010; k++) GameArchives.SaveGarde(MapTemplate.Tem(k.ToString()), k == 1001 ? 2 : 1);
            game.Start();
            game.Wait(1);
            game.Run("click btn_maplist");
            game.Wait(2);
            // Home from the list returns to the home screen, where the settings button shows.
            game.Run("click btn_home");
            game.Wait(2);
            Assert.Contains("btn_setting [btn_setting]", game.Show());
            game.Run("click btn_maplist");
            game.Wait(2);
            // List items are named by index from 0, and there are 30 of them.
            Assert.NotNull(game.Find<MapGarde>("29"));
            Assert.Null(game.Find<MapGarde>("30"));
            MapGarde first = game.Find<MapGarde>("0");
            // Grade 2 on 1001 lights its second star but not its third.
            Assert.Equal(new[] { "sp_star_on", "sp_star_off" }, new[] { Sprite(first, "star_01"), Sprite(first, "star_02") });
            // The list opens scrolled so the home level's item is in view.
            Assert.True(game.Find<RectTransform>("Scroll View").ScreenRect().Contains(game.Find<RectTransform>("10").ScreenRect().center));
            Assert.Equal(new[] { 1.4f, 1f, 1f }, new[] { "1001", "1003", "1004" }.Select(k => game.Find<RectTransform>(k).localScale.x)); // only the selected boss is enlarged
            Assert.Equal("boss_icon_off_03", Sprite(game.Find<RectTransform>("1004"), "Image"));
            // Item 11 is level 1012, which is not unlocked: it logs a tip and starts nothing.
            game.Run("click 11");
            Assert.Contains("[tips] This level is locked", game.Log);
            Assert.False(game.Logged("levelStart"));
            game.Run("click 10");
            game.Wait(1.5f);
            Assert.Contains("[MT] levelStart 2", game.Log);
            Assert.Contains("tx_level \"Level 11\"", game.Show());
        }
    }

    [Fact]
    public void LevelListScrollsByADragWithinItsBoundsAndTheDragClicksNothing()
    {
        using (TestGame game = Game("1030", null))
        {
            game.Run("click btn_maplist");
            game.Wait(2);
            Rect view = game.Find<RectTransform>("Scroll View").ScreenRect();
            bool InView(string item) { return view.Contains(game.Find<RectTransform>(item).ScreenRect().center); }
            Assert.True(InView("29"));
            Assert.False(InView("0"));
            foreach (string step in new[] { "press 540 1000", "move 540 900", "move 540 -2000", "release 540 -2000" }) game.Run(step);
            Assert.True(InView("0"));
            Assert.Equal(0f, game.Find<RectTransform>("Content").anchoredPosition.y);
            foreach (string step in new[] { "press 540 400", "move 540 500", "move 540 3000", "release 540 3000" }) game.Run(step);
            Assert.True(InView("29"));
            Assert.Equal(620f, game.Find<RectTransform>("Content").anchoredPosition.y); // 8 rows of 240 less the 1300 of the view
            Assert.False(game.Logged("[tips]"));
            // Item 29 is level 1030, unlocked as the home level here. The drags above logged no
            // tip, so they clicked nothing.
            game.Run("click 29");
            game.Wait(1.5f);
            Assert.Contains("[MT] levelStart 2", game.Log);
            Assert.Equal("1030", GameArchives.NowMapTemplate.key);
        }
    }

    [Fact]
    public void ClickedBossIsSelectedStandsOnTheCannonAndJumpsOnWin()
    {
        using (TestGame game = Game("1001", Easy, "1001"))
        {
            // Key 9999 is not counted among the unlocked bosses, and selecting the locked 1005
            // does not hold.
            GameArchives.UnLockBoss("9999");
            GameArchives.UnLockBoss("1002");
            GameArchives.UnLockBoss("1001");
            GameArchives.SetSelectBoss("1005");
            Assert.Equal(2, GameArchives.UnLockBossCount);
            Assert.Equal("1002", GameArchives.SelectBossTempKey); // the first unlocked
            // Restarting makes the game read the boss choice back from PlayerPrefs.
            game.Start();
            game.Wait(1);
            game.Run("click btn_maplist");
            game.Wait(2);
            // Clicking an unlocked boss saves it to SelectBoss and enlarges it in the list.
            game.Run("click 1001");
            Assert.Equal("1001", PlayerPrefs.GetString("SelectBoss"));
            Assert.Equal(new[] { 1.4f, 1f }, new[] { game.Find<RectTransform>("1001").localScale.x, game.Find<RectTransform>("1002").localScale.x });
            game.Run("click 1003");
            // A locked boss logs a tip and leaves the selection unchanged.
            Assert.Contains("[tips] 未解锁", game.Log);
            Assert.Equal("1001", GameArchives.SelectBossTempKey);
            game.Run("click 0");
            game.Wait(1.5f);
            Animator boss = game.Find<Animator>("CH_10(Clone)");
            // Once the level starts, the selected boss is parented to the cannon.
            Assert.Equal("gunsight", boss.transform.parent.name);
            string screen = game.Show();
            // The boss body's Show line must end with the same position field as the gunsight's
            // line.
            Assert.Contains("CH_10(Clone)/CH_10_Body [boss] " + screen.Split('\n').First(l => l.StartsWith("ball/gunsight ")).Split(' ').Last(), screen);
            Win(game);
            Assert.Equal("JumpingState", boss.CurrentState);
        }
    }

    [Theory]
    [InlineData("btn_home", 2, "btn_maplist [btn_maplist]")]
    [InlineData("btn_list", 3, "MapListPanel(Clone)")]
    public void PauseMenuStopsTimeTogglesSettingsClosesAndEndsTheLevel(string exit, int endType, string screen)
    {
        // The Sturdy block cannot break, so the level keeps running through every panel.
        using (TestGame game = Game("1001", Sturdy, "1001"))
        {
            game.Run("press 540 1000"); game.Run("move 540 1200"); game.Run("release 540 1200");
            game.Wait(0.5f);
            foreach (string close in new[] { "btn_play", "btn_play_02", "btn_close" })
            {
                game.Run("click btn_back");
                CanvasGroup panel = game.Find<CanvasGroup>("SettingPanel(Clone)");
                // Opening the panel pauses time, yet its alpha is already partway up, so the fade
                // runs on unscaled time.
                Assert.Equal(0f, Time.timeScale);
                Assert.InRange(panel.alpha, 0.001f, 0.99f);
                game.Wait(0.4f);
                Assert.Equal(1f, panel.alpha);
                game.Run("click " + close);
                // Each close button restores a time scale of 3, not 1.
                Assert.Equal(3f, Time.timeScale);
                game.Wait(0.5f);
                Assert.Null(game.Find<SettingPanel>("SettingPanel(Clone)"));
            }
            Assert.True(game.Logged("[sound] effect hit"));
            game.Run("click btn_back");
            game.Wait(0.4f);
            // Toggling each setting once mutes the background and turns off sound effects and
            // shock, as the PlayerPrefs values show.
            foreach (string b in new[] { "btn_music", "btn_sound", "btn_shock" }) game.Run("click " + b);
            SettingPanel menu = game.Find<SettingPanel>("SettingPanel(Clone)");
            Assert.Equal(new[] { "btn_music_off_02", "btn_sound_on_02", "btn_shock_on_02" }, new[] { Sprite(menu, "btn_music"), Sprite(menu, "btn_sound"), Sprite(menu, "btn_shock") });
            Assert.Equal(new[] { 1, 0, 0 }, new[] { PlayerPrefs.GetInt("WJSound2D_MuteBackground"), PlayerPrefs.GetInt("IsHaveSoundEffect"), PlayerPrefs.GetInt("IsHaveShockEffect") });
            game.Run("click btn_play");
            game.Wait(3);
            int logged = game.Log.Count;
            game.Run("press 540 1000"); game.Run("move 540 1200"); game.Run("release 540 1200");
            game.Wait(3);
            // With sound effects off, the later volley logs no effect sounds.
            Assert.DoesNotContain(game.Log.Skip(logged), l => l.StartsWith("[sound] effect"));
            game.Run("click btn_back");
            game.Wait(0.4f);
            // Home ends the level with type 2, and the list ends it with type 3.
            game.Run("click " + exit);
            game.Wait(3);
            Assert.True(LevelEnd(game, endType));
            Assert.Contains(screen, game.Show());
            game.Start();
            // The mute saved before the restart still applies to the background music.
            Assert.Contains("[sound] background bg (muted)", game.Log);
        }
    }

    [Fact]
    public void HomeSettingsShareWritesSnapshotAndHandsItOn()
    {
        using (TestGame game = Game("1001", null))
        {
            game.Run("click btn_setting");
            // Opening settings hides the home panel, and closing it plays the home panel's add
            // state.
            Assert.Equal("home_hide", game.Find<Animator>("HomePanel(Clone)").CurrentState);
            game.Wait(1);
            foreach (string b in new[] { "btn_music", "btn_sound", "btn_shock", "btn_ranking", "btn_comment", "btn_share" }) game.Run("click " + b);
            string png = Path.Combine(Application.persistentDataPath, "_lastSnapShoot.png");
            // The snapshot file begins with the PNG signature bytes.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
            Assert.Contains(game.Log, l => l.StartsWith("[share]") && l.EndsWith("image=" + png));
            Assert.Contains(game.Log, l => l.StartsWith("[social]"));
            Assert.Contains(game.Log, l => l.StartsWith("[rating]"));
            // The home panel's toggles write the same PlayerPrefs keys as the pause menu.
            Assert.Equal(new[] { 1, 0, 0 }, new[] { PlayerPrefs.GetInt("WJSound2D_MuteBackground"), PlayerPrefs.GetInt("IsHaveSoundEffect"), PlayerPrefs.GetInt("IsHaveShockEffect") });
            Assert.Equal(1f, game.Find<CanvasGroup>("HomeSettingPanel(Clone)").alpha);
            game.Run("click btn_close");
            game.Wait(1);
            Assert.Null(game.Find<HomeSettingPanel>("HomeSettingPanel(Clone)"));
            Assert.Equal("home_add", game.Find<Animator>("HomePanel(Clone)").CurrentState);
        }
    }

    [Fact]
    public void ProgressSurvivesRestartAndANewDayCountsALogin()
    {
        using (TestGame game = Game("1003", null))
        {
            // Raising 1002 to grade 3 brings the star total to 1 + 3 = 4 out of 90.
            GameArchives.SaveGarde(MapTemplate.Tem("1002"), 3);
            PlayerPrefs.SetFloat("DrawLength_1002", 12.5f);
            game.Start();
            game.Wait(1);
            // After Start, DrawLength is read back from its PlayerPrefs key.
            Assert.Equal(12.5f, GameArchives.GetMapDataCollect("1002", 0).DrawLength);
            string screen = game.Show();
            Assert.Contains("lb_starcount \"4/90\"", screen);
            Assert.Contains("tx_level \"Level 3\"", screen);
            Assert.Contains("CH_10(Clone): idle", screen);
            // Grades read 1 and 3 for the won levels, 0 for 1003 (unlocked but unplayed) and -1
            // for 1004, which is locked.
            Assert.Equal(new[] { 1, 3, 0, -1 }, new[] { "1001", "1002", "1003", "1004" }.Select(k => GameArchives.GetGarde(k, 0)));
            Assert.True(GameArchives.IsUnLockBoss("1001"));
            Assert.Equal("1001", GameArchives.SelectBossTempKey);
            Assert.Equal(1, GameArchives.LoginTimes);
            // An old last-login date makes the next Start count a new login.
            PlayerPrefs.SetString("GA-LastLoginDate", "2000-1-1");
            game.Start();
            Assert.Equal(2, GameArchives.LoginTimes);
            // A later save with a lower grade leaves the stored DrawLength as it was.
            GameArchives.SaveGarde(MapTemplate.Tem("1002"), 1);
            Assert.Equal(12.5f, PlayerPrefs.GetFloat("DrawLength_1002"));
        }
    }

    [Fact]
    public void SaveGardeUnlocksNextOnlyOnWinKeepsBestGradeAndCountsStars()
    {
        using (TestGame game = new TestGame())
        {
            // On a fresh game, 1001 is unlocked at grade 0 and 1002 is locked at -1.
            Assert.Equal(new[] { 0, -1 }, new[] { GameArchives.GetGarde("1001", 0), GameArchives.GetGarde("1002", 0) });
            // Grade 0 counts as a loss: nothing unlocks and no boss opens.
            GameArchives.SaveGarde(MapTemplate.Tem("1001"), 0);
            Assert.Equal(-1, GameArchives.GetGarde("1002", 0));
            Assert.False(GameArchives.IsUnLockBoss("1001"));
            GameArchives.SaveGarde(MapTemplate.Tem("1001"), 2);
            GameArchives.SaveGarde(MapTemplate.Tem("1001"), 1);
            // The best grade 2 is kept over the later 1, and the win unlocked 1002 and made it
            // home.
            Assert.Equal(new[] { 2, 0 }, new[] { GameArchives.GetGarde("1001", 0), GameArchives.GetGarde("1002", 0) });
            Assert.Equal("1002", GameArchives.HomeMapTemplate.key);
            GameArchives.SaveGarde(MapTemplate.Tem("1001"), 3);
            GameArchives.SaveGarde(MapTemplate.Tem("1001"), 1);
            // plays until the first win, until the first three stars, all plays, best grade
            Assert.Equal(new[] { 2, 4, 5, 3 }, new[] { "Pass_1001", "ThreeStarPass_1001", "PlayCount_1001", "1001" }.Select(k => PlayerPrefs.GetInt(k, 0)));
            GameArchives.SaveGarde(MapTemplate.Tem("1003"), 3); // locked: no record, nothing saved
            Assert.Equal(-1, GameArchives.GetGarde("1003", 0));
            GameArchives.SaveGarde(MapTemplate.Tem("1002"), 4); // 4 counts as 3 stars
            // The total is 3 for 1001 plus 3 for 1002, stored under the key GA-SatrAllCount as it
            // is spelt.
            Assert.Equal(6, GameArchives.GetAllStarCount());
            Assert.Equal(6, PlayerPrefs.GetInt("GA-SatrAllCount"));
        }
    }

    [Theory]
    [InlineData("1001", true, 120, null)]
    [InlineData("1010", false, 120, "[MT] ads interstitial 3 2 NotReady")]
    [InlineData("1010", true, 0, "[MT] ads interstitial 3 2 Cooldown")]
    [InlineData("1010", true, 120, "[ads] interstitial shown (from 2)")]
    public void GameOverManagePlaysAnInterstitialOnlyForLevelsHolding3AndAlwaysGoesOn(string key, bool ready, int lastAdAgo, string log)
    {
        using (TestGame game = new TestGame())
        {
            WJUtils.InterstitialReady = ready;
            int calls = 0;
            for (int i = 0; i < 2; i++)
            {
                // The last-ad time is reset before each call, so both passes meet the same
                // cooldown case: 0 seconds ago gives Cooldown, and 120 seconds ago does not.
                GameArchives.s_last_show_ads_time = DateTime.Now.AddSeconds(-lastAdAgo);
                // The continuation must run on every path, shown, skipped or not ready, so calls
                // reaches 2. The 2 passed in also appears in the logged ads line.
                AdsManager.GameOverManage(MapTemplate.Tem(key), 2, () => calls++);
                game.Wait(0.1f);
            }
            Assert.Equal(2, calls);
            Assert.Equal(key == "1010", game.Logged("interstitial"));
            if (log != null) Assert.Contains(log, game.Log);
            else Assert.Null(GameArchives.NowMapTemplate);
        }
    }

    [Fact]
    public void RewardVideoNotReadyTipsAndTracksAndBackKeyAndBannerGoToTheSdk()
    {
        using (TestGame game = new TestGame())
        {
            // An unready video returns false, shows a tip and logs the ads line with the 5 passed
            // in.
            Assert.False(AdsManager.Inst.PlayFreeRewardVideo("free", 5, () => { }));
            Assert.Contains("[tips] The video is not ready, please try again later", game.Log);
            Assert.Contains("[MT] ads rewardedVideo 3 5 NotReady", game.Log);
            // The escape key is handed on and logged as an action line.
            game.Run("key escape");
            Assert.Contains("[action] 16 \"\"", game.Log);
            WJUtils.HideAds();
            game.Wait(0.8f);
            // After HideAds and 0.8 s, the bottom banner has been shown twice in total.
            Assert.Equal(2, game.Log.Count(l => l == "[ads] banner shown (Bottom)"));
        }
    }
}
