// Components and panels that no screen opens yet, run through their own calls on the game scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Found by name on every use rather than cached, so it gives the Canvas of whichever game is
    /// running when a test reads it.
    /// </summary>
    static GameObject Canvas { get { return GameObject.Find("Canvas"); } }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position and scale as
    /// created instead of changing them to hold its world placement; the size is a square of the
    /// given side.
    /// </summary>
    static GameObject UI(string name, GameObject parent, float size = 100)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        ((RectTransform)go.transform).sizeDelta = Vector2.one * size;
        return go;
    }

    // Placeholder clips for a test-built Animator, from a prefab written into the test's copy of the project.
    static RuntimeAnimatorController Clips(TestGame game, string clips)
    {
        // The file is written into the copy's Resources folder before Resources.Load runs, so the
        // load sees exactly these clips; the clips text is spliced in as it is, so callers must
        // pass a valid JSON array.
        File.WriteAllText(Path.Combine(game.Root, "Assets/Game/Resources/clips.prefab"), "{\"name\":\"clips\",\"components\":[{\"type\":\"Animator\",\"clips\":" + clips + "}]}");
        return Resources.Load<GameObject>("clips").GetComponent<Animator>().runtimeAnimatorController;
    }

    // No error or warning (a missing prefab, object or animator state logs one).
    static void Clean(TestGame game)
    {
        Assert.DoesNotContain(game.Log, l => l.StartsWith("[error]") || l.StartsWith("[warning]"));
    }

    [Fact]
    public void GoldPanelShowsGoldCountAndHidesItsButton()
    {
        using (TestGame game = new TestGame())
        {
            GoldPanel panel = GoldPanel.Create(Canvas, 2);
            GameArchives.GoldCount = 35;
            // The wait gives the panel frames to pick up the GoldCount set after it was made; the
            // expected text pairs the button line with its count label indented beneath it.
            game.Wait(0.1f);
            Assert.Contains("btn_gold [bg_gold] (button) @(540,960)\n  lb_goldcount \"35\"", game.Show());
            panel.Interactable = false;
            // No wait is needed here: clearing Interactable removes the button from what Show
            // lists at once.
            Assert.DoesNotContain("btn_gold", game.Show());
            Clean(game);
        }
    }

    [Fact]
    public void TipsPanelShowsViewByCountAndRaisesEventOnClick()
    {
        using (TestGame game = new TestGame())
        {
            TipsPanel panel = TipsPanel.Create(Canvas);
            string fired = "";
            panel.EventHaveTipsTimes = () => fired += "have ";
            panel.EventNoTipsTimes = () => fired += "no ";
            game.Wait(0.1f);
            string s = game.Show();
            Assert.Contains("noTimes [sp_no_times]", s);
            Assert.DoesNotContain("haveTimes", s);
            Assert.DoesNotContain("lb_tipscount", s);
            // With no tips left the panel shows only the noTimes view, and this click should raise
            // EventNoTipsTimes.
            game.Run("click sp_bg");
            GameArchives.TipsCount = 3;
            game.Wait(0.1f);
            s = game.Show();
            Assert.Contains("haveTimes [sp_have_times]", s);
            Assert.Contains("lb_tipscount \"3\"", s);
            Assert.DoesNotContain("noTimes", s);
            game.Run("click sp_bg");
            // The free view replaces haveTimes but keeps the count label, and its click still
            // raises EventHaveTipsTimes rather than an event of its own.
            panel.IsGratisTips = true;
            game.Wait(0.1f);
            s = game.Show();
            Assert.Contains("freeTimes [sp_free_times]", s);
            Assert.DoesNotContain("haveTimes", s);
            Assert.Contains("lb_tipscount \"3\"", s);
            game.Run("click sp_bg");
            panel.Interactable = false;
            Assert.Contains("sp_mask", game.Show());
            // With the panel not interactable the mask is shown, and this click must raise neither
            // event.
            game.Run("click sp_bg");
            // Traced: the first click with no tips adds "no ", the click with TipsCount 3 adds
            // "have ", the free view adds "have " again, and the masked click adds nothing.
            Assert.Equal("no have have ", fired);
            Clean(game);
        }
    }

    [Fact]
    public void TipsPanelGoalSlidesQueuedNoticesInAndOutOneAfterAnother()
    {
        using (TestGame game = new TestGame())
        {
            TipsPanelGoal goal = TipsPanelGoal.Create();
            Assert.DoesNotContain("SpTipsName", game.Show());
            // Notices may be queued before the panel has run a frame; all three are shown in turn.
            goal.AddText("sp_gold", "gold", 2); // before the panel's first frame
            goal.AddText("sp_tips", "tips", 5);
            goal.AddText("sp_star_on", "star", 1);
            RectTransform tip = game.Find<RectTransform>("MoveTips");
            // The notice starts off-screen to the left at x -700 and must reach 0 within half a
            // second.
            Assert.Equal(-700, tip.localPosition.x);
            float t0 = Time.time;
            // Steps the game in 0.01-second waits until t seconds have passed since t0, so each
            // check lands at most one step past its time, then returns the screen.
            System.Func<float, string> at = t => { while (Time.time - t0 < t) game.Run("wait 0.01"); return game.Show(); };
            string s = at(0.5f);
            Assert.Equal(0, tip.localPosition.x);
            // The gold notice fills the 01 score row with its number, the tips notice the 02 row,
            // and the star notice shows neither type row.
            Assert.Contains("SpTipsName [sp_gold]", s);
            Assert.Contains("TipsScore01 \"2\"", s);
            Assert.DoesNotContain("SpTipsType02", s);
            at(1.1f);
            // At 1.1 s the first notice is sliding out to the right, somewhere between 100 and
            // 700.
            Assert.InRange(tip.localPosition.x, 100, 700);
            s = at(1.8f);
            Assert.Contains("SpTipsName [sp_tips]", s);
            Assert.Contains("TipsScore02 \"5\"", s);
            Assert.DoesNotContain("SpTipsType01", s);
            s = at(3.1f);
            Assert.Contains("SpTipsName [sp_star_on]", s);
            Assert.DoesNotContain("SpTipsType0", s);
            s = at(4.0f);
            // By 4 s all three notices have run and the queue is empty, so no name sprite is left.
            Assert.DoesNotContain("SpTipsName", s);
            Clean(game);
        }
    }

    [Theory]
    [InlineData(true, 3, 10, "[sound] effect coins")]
    [InlineData(false, 3, 3, "[sound] effect getware")]
    public void AwardPanelFliesIconsToTheEndThenEnds(bool gold, int count, int icons, string sound)
    {
        using (TestGame game = new TestGame())
        {
            int ended = 0;
            AwardPanel panel = PanelManager.Create<AwardPanel>("UI/Prefab/AwardPanel", Canvas, p =>
            {
                p.IsGold = gold; p.AddCount = count; p.StartPos = new Vector3(540, 960, 0); p.EndPos = new Vector3(900, 1800, 0);
                p.EventEffentEnd = () => ended++;
            });
            game.Run("wait 0.01");
            // Two of the panel's children are not icons, so the rest are the icons made: with a
            // count of 3, gold gives ten icons and tips give three, each logging one sound.
            Assert.Equal(icons, panel.transform.childCount - 2);
            Assert.Equal(icons, game.Log.Count(l => l.Contains(sound)));
            game.Run("wait 0.15");
            Assert.Contains(gold ? "(Clone) [sp_gold]" : "(Clone) [sp_tips]", game.Show());
            game.Wait(1);
            Assert.Equal(1, ended);
            // A destroyed object compares equal to null, so this checks that the panel removed
            // itself after raising its end event exactly once.
            Assert.True(panel == null);
            Clean(game);
        }
    }

    [Fact]
    public void UGUIDragMovesByTheDragAndReportsOnlyStillClicks()
    {
        using (TestGame game = new TestGame())
        {
            GameObject go = UI("drag", Canvas);
            go.AddComponent<Image>();
            go.AddComponent<UGUIEvent>();
            UGUIDrag drag = go.AddComponent<UGUIDrag>();
            List<string> seen = new List<string>();
            drag.Event_Click = r => seen.Add("click");
            drag.Event_BeginDraging = (r, p) => seen.Add("begin");
            drag.Event_Draging = (r, p) => seen.Add("drag " + p.x);
            drag.Event_DragEnd = (r, p) => seen.Add("end " + p.x);
            // The second press and release are 5 pixels apart, under the 10-pixel drag threshold,
            // yet give no click: only a release at the press point counts as one.
            foreach (string c in new[] { "press 540 960", "release 540 960", "press 540 960", "release 545 960",
                                         "press 540 960", "move 615 960", "move 690 960", "release 690 960" })
                game.Run(c);
            // The camera maps 75 pixels to one unit; the drag starts at 615, past the 10-pixel threshold.
            Assert.Equal(new[] { "click", "begin", "drag -539", "drag -538", "end -538" }, seen);
            // Only the 75 pixels moved after the drag began count, one unit, so the object ends
            // one unit right of where it started.
            Assert.Equal(new Vector2(1, 0), ((RectTransform)go.transform).anchoredPosition);
            Clean(game);
        }
    }

    [Fact]
    public void UGUITextureLoadsEachKindFromItsOwnFolder()
    {
        using (TestGame game = new TestGame())
        {
            string dir = Path.Combine(game.Root, "Assets/Game/Resources/UI/Texture");
            string[] kinds = { "", "Scene", "Line", "Pen" };
            for (int i = 0; i < kinds.Length; i++)
            {
                Directory.CreateDirectory(Path.Combine(dir, kinds[i]));
                // Each texture's width, i + 1, marks the folder it was written to, so the widths
                // read back show that each getter used its own folder.
                File.WriteAllBytes(Path.Combine(dir, kinds[i], "t" + i + ".png"), new Texture2D(i + 1, 2).EncodeToPNG());
            }
            Texture[] got = { UGUITexture.Getexture("t0"), UGUITexture.GetSceneTexture("t1"), UGUITexture.GetLineTexture("t2"), UGUITexture.GetPenTexture("t3") };
            Assert.Equal(new[] { 1, 2, 3, 4 }, got.Select(t => t.width));
            // t0 exists only in the top folder, so the Scene getter does not fall back to it and
            // gives null.
            Assert.Null(UGUITexture.GetSceneTexture("t0"));
        }
    }

    /// <summary>
    /// Percent scales the clip's 2-second length (0.25 gives 0.5), Add offsets from its end (-0.5
    /// gives 1.5), and Fixation uses the given time unchanged.
    /// </summary>
    [Theory]
    [InlineData(UGUIAnimationEvent.TimeAdd.Percent, 0.25f, 0.5f)]
    [InlineData(UGUIAnimationEvent.TimeAdd.Add, -0.5f, 1.5f)]
    [InlineData(UGUIAnimationEvent.TimeAdd.Fixation, 0.8f, 0.8f)]
    public void UGUIAnimationEventFiresAddedEventAtItsTimeAndRemovesItOnDestroy(UGUIAnimationEvent.TimeAdd type, float time, float expected)
    {
        using (TestGame game = new TestGame())
        {
            RuntimeAnimatorController clips = Clips(game, "[{\"name\":\"open\",\"length\":2,\"events\":[{\"time\":2,\"function\":\"DoCallBackEvent\",\"string\":\"end\"}]}]");
            GameObject go = new GameObject("anim");
            Animator an = go.AddComponent<Animator>();
            an.runtimeAnimatorController = clips;
            UGUIAnimationEvent events = go.AddComponent<UGUIAnimationEvent>();
            List<float> fired = new List<float>();
            float t0 = Time.time;
            events.AddAnimatorEvent("open", "added", () => fired.Add(Time.time - t0), time, type);
            events.SetCallBackEvent("end", () => fired.Add(-1));
            an.Play("open");
            game.Wait(1);
            // The added event sits in the clip beside the clip's own end event, so the shared clip
            // now holds two.
            Assert.Equal(2, clips.animationClips[0].events.Length);
            game.Wait(0.2f);
            Assert.Equal(2, fired.Count);
            // fired[0] is timed from t0 and must land within 0.06 s after the derived time; the -1
            // that follows comes from the clip's own end callback.
            Assert.InRange(fired[0], expected, expected + 0.06f);
            Assert.Equal(-1, fired[1]);
            // A second Animator shares the same controller, so both objects add their events to
            // one clip.
            GameObject other = new GameObject("other");
            other.AddComponent<Animator>().runtimeAnimatorController = clips;
            other.AddComponent<UGUIAnimationEvent>().AddAnimatorEvent("open", "added", () => { }, 0.1f, UGUIAnimationEvent.TimeAdd.Fixation);
            // Destroying the first object takes back only the event it added; the one added
            // through the other object stays, listed after the clip's own event.
            Object.Destroy(go);
            game.Run("wait 0.01");
            Assert.Equal(new[] { "end 2", "added 0.1" }, clips.animationClips[0].events.Select(e => e.stringParameter + " " + e.time));
        }
    }

    [Fact]
    public void StarControlRaisesCountOnlyUpwardAndAnswersItsKeys()
    {
        using (TestGame game = new TestGame())
        {
            GameObject go = UI("StarControl", Canvas);
            for (int i = 0; i < 3; i++) UI("star_0" + i, go).AddComponent<Image>();
            Animator an = go.AddComponent<Animator>();
            an.runtimeAnimatorController = Clips(game, "[{\"name\":\"star_00\",\"length\":1},{\"name\":\"star_04\",\"length\":1}]");
            StarControl star = go.AddComponent<StarControl>();
            star.PopupStarCount(2);
            star.PopupStarCount(1);
            Assert.Equal(2, an.GetInteger("star"));
            // Before any frame has run, the calls set the star parameter but start no state.
            Assert.Null(an.CurrentState);
            star.ResetStar();
            Assert.Equal(0, an.GetInteger("star"));
            game.Wait(0.1f);
            star.PopupStarCount(1);
            // The first raise after the reset starts the clip from its beginning.
            Assert.Equal(0, an.GetCurrentAnimatorStateInfo(0).normalizedTime);
            game.Wait(0.1f);
            star.PopupStarCount(3);
            Assert.Equal(3, an.GetInteger("star"));
            // A later raise keeps the running clip instead of restarting it, so its time is
            // already past 0.
            Assert.NotEqual(0, an.GetCurrentAnimatorStateInfo(0).normalizedTime);
            List<string> states = new List<string>();
            for (int i = 0; i < 4; i++) { game.Run("key u"); states.Add(an.CurrentState + ":" + an.GetInteger("star")); }
            // Each u press steps the shown count: 1, 2 and 3 play in star_00, then the fourth
            // press moves to star_04 with the count back at 0.
            Assert.Equal(new[] { "star_00:1", "star_00:2", "star_00:3", "star_04:0" }, states);
            star.PlaySound_A();
            star.IsPlaySound_a = true;
            star.PlaySound_A();
            game.Run("key p");
            Assert.Equal(2, game.Log.Count(l => l == "[sound] effect star"));
            star.PlaySound_B();
            star.IsPlaySound_b = true;
            star.PlaySound_B();
            // Star2 is logged once over two calls, the first made before IsPlaySound_b is set.
            Assert.Equal(1, game.Log.Count(l => l == "[sound] effect star2"));
            Clean(game);
        }
    }

    [Fact]
    public void SpringColliderDrawsOnlyWithATransform()
    {
        TORVILOR.SpringCollider spring = new TORVILOR.SpringCollider();
        Gizmos.color = Color.red;
        spring.DrawDebug();
        // Without a transform DrawDebug does not touch Gizmos, so the colour set beforehand stays
        // red.
        Assert.Equal(Color.red, Gizmos.color);
        spring.transform = new GameObject("spring").transform;
        spring.DrawDebug();
        Assert.Equal(Color.green, Gizmos.color);
    }

    [Fact]
    public void OpenFireLaysOutBlocksAimsWithTheMouseAndFiresThePooledBalls()
    {
        using (TestGame game = new TestGame())
        {
            UI("blocker", Canvas, 2000).AddComponent<Image>();   // keeps the mouse from the game's play area
            GameObject root = new GameObject("OpenFire");
            // The root stays inactive while its fields are filled, so OpenFire's start-up code
            // runs only at SetActive(true), with every reference in place.
            root.SetActive(false);
            OpenFire fire = root.AddComponent<OpenFire>();
            fire.GameCamera = Camera.main;
            fire.BulletCount = 3;
            fire.CubeCount = 12;
            fire.CubeParent = new GameObject("cubes").transform;
            fire.Gunsight = new GameObject("sight").transform;
            fire.Bullet = new GameObject("ball", typeof(SphereCollider), typeof(Rigidbody), typeof(ColliderMessage)).transform;
            fire.CubeModel = new GameObject("cube", typeof(BoxCollider), typeof(ColliderMessage)).transform;
            fire.Bullet.gameObject.SetActive(false);
            fire.CubeModel.gameObject.SetActive(false);
            GameObject plane = new GameObject("Physics", typeof(BoxCollider));
            plane.layer = LayerMask.NameToLayer("border");
            BoxCollider box = plane.GetComponent<BoxCollider>();
            box.size = new Vector3(100, 0, 100);
            box.isTrigger = true;
            root.SetActive(true);
            game.Run("wait 0.01");
            game.Run("key x");
            Transform c10 = fire.CubeParent.Find("cube_10");
            // Vectors are compared through ToString so the check goes by the printed digits rather
            // than exact floats.
            Assert.Equal(new Vector3(-1.8f, 0, -3.6f).ToString(), c10.position.ToString());
            Assert.Equal("Default 1", c10.GetComponent<BoxCollider>().material.name);
            // Exactly CubeCount (12) cubes are made; names are checked over the wider range 0 to
            // 19 so that any extra cube is counted too.
            Assert.Equal(12, Enumerable.Range(0, 20).Count(i => fire.CubeParent.Find("cube_" + i) != null));
            game.Run("press 765 690");   // world (3, 0, 4)
            // Aiming at (3, 0, 4) gives the unit direction (3/5, 0, 4/5) = (0.6, 0, 0.8).
            Assert.Equal(new Vector3(0.6f, 0, 0.8f).ToString(), fire.Gunsight.forward.ToString());
            game.Run("release 765 690");
            Bullet[] balls = Engine.Roots.Select(g => g.GetComponent<Bullet>()).Where(b => b).ToArray();
            // Right after the release only the first ball is active; the other two follow later.
            Assert.Equal(new[] { true, false, false }, balls.Select(b => b.gameObject.activeSelf));
            game.Wait(0.1f);
            // All three balls end with the same velocity, twice the aim direction: 2 × (0.6, 0,
            // 0.8) = (1.2, 0, 1.6).
            Assert.All(balls, b => Assert.Equal(new Vector3(1.2f, 0, 1.6f).ToString(), b.sRigidbody.velocity.ToString()));
            game.Run("press 315 690");   // world (-3, 0, 4): the pooled balls are fired again
            game.Run("release 315 690");
            game.Wait(0.1f);
            // The same three pooled balls are reused, now moving along 2 × (-0.6, 0, 0.8).
            Assert.All(balls, b => Assert.Equal(new Vector3(-1.2f, 0, 1.6f).ToString(), b.sRigidbody.velocity.ToString()));
            Clean(game);
        }
    }
}
