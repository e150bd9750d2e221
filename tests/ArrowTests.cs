/*
 * Runs arrows and the airdrop crate through the simulated host and checks what a shot leaves
 * behind: where the arrow ends up, the score, the arrows left, whether the arrow stays shown, and
 * the crate's gold and state. Box, Fire, Through and Crate build the scene each test needs.
 * Targets are 4-unit boxes placed along z, and the arrow is fired one frame after it is made.
 * Score reads the running score from the GameManager singleton, so tests read it only after
 * running the host long enough for the shot to end.
 */
using System.IO;
using GamEnum;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArrowTests : HostTest
{
    /// <summary>A target's 4-unit box at (0, 0, z); no NameData when name is null.</summary>
    static void Box(string tag, string name, float z, bool trigger = true)
    {
        GameObject box = Scene.Target(name ?? "9", tag, new Vector3(0, 0, z));
        if (name == null)
        {
            // The name "9" passed above still gave the target a NameData, and removing it leaves a
            // tagged box with none, which the arrow logs.
            Object.Destroy(box.GetComponent<NameData>());
        }
        BoxCollider collider = box.GetComponent<BoxCollider>();
        // With a scale of one, a size of 4 gives half-extents of 2 in the stub's BoxCollider, so a
        // box at z = -50 spans -52 to -48 on z and -2 to 2 on x and y.
        collider.size = new Vector3(4, 4, 4);
        // The stub delivers OnCollisionEnter only when neither collider is a trigger, and the
        // bounce and PvP tests pass false to get that.
        collider.isTrigger = trigger;
    }

    /// <summary>An arrow of that type, started, fired at (x, 0, z).</summary>
    static Arrow Fire(ArrowType type = ArrowType.Player, float x = 0, float z = -50)
    {
        Arrow arrow = Scene.Arrow(null);
        arrow.GetArrow = type;
        // One frame passes first, so Fire reaches an arrow that has already started.
        Host.Frame();
        arrow.Fire(new Vector3(x, 0, z));
        return arrow;
    }

    /// <summary>A new world: boxes "tag name z", an arrow fired through them.</summary>
    static UIStatusView Through(GamePattern pattern, ArrowType type, params string[] boxes)
    {
        // Reset makes each call a fresh world, so a score read after successive calls belongs to
        // that call alone: 6, then 14, not 20.
        Host.Reset();
        UIStatusView status = Scene.Managers();
        GameManager.Instance.SetamePattern = pattern;
        foreach (string box in boxes)
        {
            string[] p = box.Split(' ');
            // Each spec splits on spaces, so "XiGua 6 -20" gives tag XiGua, name "6" and z = -20.
            Box(p[0], p[1], float.Parse(p[2]));
        }
        Fire(type);
        Host.Run(1);
        return status;
    }

    /// <summary>An airdrop crate at (0, 0, -50) with a grandparent.</summary>
    static ParadropMananger Crate()
    {
        GameObject go = Scene.Child(Scene.Child(new GameObject("Sky"), "Plane"), "Paradrop");
        // The crate is wired while inactive and activated at the end, so its own start-up sees
        // every field already set.
        go.SetActive(false);
        go.transform.position = new Vector3(0, 0, -50);
        go.tag = "Paradrop";
        var crate = go.AddComponent<ParadropMananger>();
        crate.MeshRenderer = go.AddComponent<MeshRenderer>();
        crate.BoxCollider = go.AddComponent<BoxCollider>();
        crate.BoxCollider.isTrigger = true;
        crate.BoxCollider.size = new Vector3(4, 4, 4);
        crate.ParticleSystem = go.AddComponent<ParticleSystem>();
        crate.baoza = Scene.Child(go, "baoza").AddComponent<ParticleSystem>();
        GameObject canvas = Scene.Child(go, "Canvas");
        crate.canvas = canvas.AddComponent<Canvas>();
        crate.Coins_Text = Scene.Child(canvas, "Coins").AddComponent<Text>();
        crate.Coins_image = Scene.Child(canvas, "Coin").AddComponent<Image>();
        crate.flash_image = Scene.Child(canvas, "Flash").AddComponent<Image>();
        go.SetActive(true);
        return crate;
    }

    static int Score()
    {
        return GameManager.Instance.ThisNowScore;
    }

    /// <summary>
    /// Columns are arrow type, game pattern, curve setting, target x and z, CameraSpeed, the frames
    /// the flight takes, and whether the path rises above y 0.1 at its midpoint.
    /// </summary>
    [Theory]
    [InlineData(ArrowType.Player, GamePattern.Common, MoveCurveType.Line, 30, -40, 1, 24, true)]
    [InlineData(ArrowType.Player, GamePattern.Common, MoveCurveType.Curve, 120, -160, 0.5f, 24, false)]
    [InlineData(ArrowType.Npc, GamePattern.PvpRace, MoveCurveType.Line, 30, -40, 1.5f, 36, false)]
    [InlineData(ArrowType.Npc, GamePattern.First, MoveCurveType.Line, 60, -80, 1, 48, true)]
    public void FiredArrowReachesThePointInTimeOnItsPath(ArrowType type, GamePattern pattern, MoveCurveType curve, float x, float z, float speed, int frames, bool curved)
    {
        Scene.Managers();
        ArrowController.Instance.m_MoveCurveType = curve;
        GameManager.Instance.SetamePattern = pattern;
        GameManager.Instance.CameraSpeed = speed;
        Arrow arrow = Fire(type, x, z);
        Assert.True(arrow._isFiring && arrow.Trail.enabled && arrow.Trail.startWidth == 0.7f);
        // The flight is checked in three parts. For 24 frames that is 12 frames to the height
        // check, 11 more where the arrow must still be over 0.01 away, and a last frame that lands
        // within 0.01. Every row uses an even count so the parts add up.
        Frames(frames / 2);
        Assert.Equal(curved, arrow.transform.position.y > 0.1f);
        var point = new Vector3(x, 0, z);
        Frames(frames / 2 - 1);
        Assert.True(Vector3.Distance(arrow.transform.position, point) > 0.01f);
        Host.Frame();
        Near(point, arrow.transform.position, 0.01f);
    }

    [Fact]
    public void StraightShotsTweenThenPushUnlessTwoOrPushAtOnce()
    {
        Scene.Managers();
        ArrowController.Instance.m_MoveCurveType = MoveCurveType.Curve;
        var arrows = new Arrow[3];
        for (int i = 0; i < 3; i++)
        {
            arrows[i] = Scene.Arrow(null);
            arrows[i].transform.position = new Vector3(10 * i, 0, 0);
        }
        Host.Frame();
        var back = new Vector3(0, 0, -1);
        // With a point, a direction and mode 1, the arrow should reach the point and then move
        // along the direction at velocity (0, 0, -200). With mode 2 it stops at the point with
        // zero velocity. Given only a direction, it moves at once at (0, 0, -300).
        arrows[0].StreightShot(new Vector3(0, 0, -50), back, 1);
        arrows[1].StreightShot(new Vector3(10, 0, -50), back, 2);
        arrows[2].StreightShot(back);
        Frames(25);
        Near(new Vector3(0, 0, -200), arrows[0].GetComponent<Rigidbody>().velocity, 0.01f);
        Near(new Vector3(10, 0, -50), arrows[1].transform.position, 0.01f);
        Assert.Equal(Vector3.zero, arrows[1].GetComponent<Rigidbody>().velocity);
        Near(new Vector3(0, 0, -300), arrows[2].GetComponent<Rigidbody>().velocity, 0.01f);
        // A z past -100 shows that the third arrow actually travelled, not just that it was given
        // a velocity.
        Assert.True(arrows[2].transform.position.z < -100);
    }

    /// <summary>
    /// Columns are target tag, NameData name (null for none), expected score, arrows left out of
    /// five, and whether the arrow is still shown. A Paradrop tag on a plain target costs a point.
    /// </summary>
    [Theory]
    [InlineData("Wooden", "7", 0, 4, true)]
    [InlineData("Doll", "x", 0, 4, true)]
    [InlineData("Broken", "5", 5, 4, false)]
    [InlineData("XiGua", "6", 6, 4, false)]
    [InlineData("XiGuaAdd", "3", 3, 4, false)]
    [InlineData("Balloon", "9", 0, 4, false)]
    [InlineData("Daiup", "4", 4, 4, false)]
    [InlineData("Far", "9", 0, 4, false)]
    [InlineData("SpecialLabel", "9", 0, 5, true)]
    [InlineData("Wing", null, 0, 5, true)]
    [InlineData("Doll", null, 0, 5, true)]
    [InlineData("Paradrop", "9", -1, 4, false)]
    public void ArrowScoresTheTargetItHits(string tag, string name, int score, int left, bool shown)
    {
        UIStatusView status = Scene.Managers();
        Box(tag, name, -50);
        var log = new StringWriter();
        TextWriter console = System.Console.Out;
        // Console output is captured so the check below can look for the log line an unnamed
        // target produces, and it is put back before the asserts.
        System.Console.SetOut(log);
        Arrow arrow = Fire();
        Host.Run(1.5f);
        System.Console.SetOut(console);
        Assert.Equal(score, Score());
        Assert.Equal(left, status.ArrowCount);
        // The && uses Object's truth test, which is false once the arrow is destroyed, so a
        // destroyed arrow counts as not shown.
        Assert.Equal(shown, arrow && arrow.gameObject.activeSelf);
        // A count left at 5 means the shot never landed, so the arrow is still shown and still
        // firing. Every row with 4 has stopped.
        Assert.Equal(left == 5, shown && arrow._isFiring);
        // Wing is ignored before NameData is looked for.
        Assert.Equal(name == null && tag != "Wing", log.ToString().Contains("collider异常"));
    }

    [Fact]
    public void ScoringAgainNeedsXiGuaAddOrASpecialLabelAndNpcArrowsCountOnlyMisses()
    {
        // XiGua scores its 6, and the Doll behind it adds nothing.
        Through(GamePattern.Common, ArrowType.Player, "XiGua 6 -20", "Doll 8 -50");
        Assert.Equal(6, Score());
        // A SpecialLabel between them lets the Doll score too: 6 + 0 + 8 = 14, and the arrow is
        // not removed.
        Assert.Equal(3, Through(GamePattern.Common, ArrowType.Player, "XiGua 6 -20", "SpecialLabel 0 -30", "Doll 8 -50").ArrowCount);
        Assert.Equal(14, Score());
        Assert.NotNull(Object.FindObjectOfType<Arrow>());
        // XiGuaAdd lets the next target score as well: 3 + 8 = 11.
        Through(GamePattern.Common, ArrowType.Player, "XiGuaAdd 3 -20", "Doll 8 -50");
        Assert.Equal(11, Score());
        // Outside the default pattern the first trigger contact takes the arrow's collider.
        Through(GamePattern.First, ArrowType.Player, "XiGuaAdd 3 -20", "Doll 8 -50");
        Assert.Equal(3, Score());
        // Only a miss takes from the arrows left when an NPC arrow lands.
        Assert.Equal(5, Through(GamePattern.Common, ArrowType.Npc, "Doll 8 -50").ArrowCount);
        // The NPC arrow's hit still adds the Doll's 8 to the score.
        Assert.Equal(8, Score());
        Assert.Equal(4, Through(GamePattern.Common, ArrowType.Npc, "Far 0 -50").ArrowCount);
    }

    /// <summary>
    /// Columns are the tag of a solid box at z = -30, whether the arrow bounces back, whether it
    /// stays shown, and whether HaveToChange is set afterwards.
    /// </summary>
    [Theory]
    [InlineData("Tie", true, true, true)]
    [InlineData("Tu", false, true, false)]
    [InlineData("Far", false, false, false)]
    public void ArrowMeetingASolidBodyBouncesStopsOrMisses(string tag, bool bounces, bool shown, bool change)
    {
        UIStatusView status = Scene.Managers();
        Box(tag, "9", -30, false);
        Arrow arrow = Fire();
        Host.Run(1);
        // The z after one second is the reference. A bounce must carry the arrow over 5 units in
        // the next half second, while a stop or a miss leaves it exactly where it was.
        float z = arrow.transform.position.z;
        Host.Run(0.5f);
        float moved = arrow.transform.position.z - z;
        Assert.True(bounces ? moved > 5 : moved == 0);
        Assert.Equal(shown, arrow.gameObject.activeSelf);
        Assert.False(arrow._isFiring);
        Assert.Equal(0, Score());
        // No row scores, and each uses one arrow, leaving four of five.
        Assert.Equal(4, status.ArrowCount);
        Assert.Equal(change, GameManager.Instance.HaveToChange);
    }

    [Theory]
    [InlineData(ArrowType.Player, "Tie")]
    [InlineData(ArrowType.Npc, "Tu")]
    public void InClassicPvpAnArrowThatLandsHandsOverTheTurnOnce(ArrowType type, string tag)
    {
        UIStatusView status = Scene.Managers();
        status.CannotGoon = true;
        GameManager.Instance.SetamePattern = GamePattern.PvpClassic;
        var robot = new GameObject("Robot").AddComponent<RobotCameraController>();
        // No rig, so never started: it only counts the turns handed to it.
        robot.enabled = false;
        robot.HintPanel = new GameObject("HintPanel");
        robot.ArrowCount = 3;
        Box(tag, "9", -30, false);
        Fire(type);
        Host.Run(3);
        // The robot's count drops from 3 to 2 over three seconds, which is one hand-over, not one
        // per frame after landing.
        Assert.Equal(2, robot.ArrowCount);
        Assert.Equal(4, status.ArrowCount);
        // In PvpClassic HaveToChange stays false even for Tie, which sets it in the bounce test.
        Assert.False(GameManager.Instance.HaveToChange);
    }

    [Fact]
    public void CrateCrossesInAMinuteSwingingItsHeading()
    {
        ParadropMananger crate = Crate();
        Host.Run(2.5f);
        // Headings of 260 at 2.5 s and 280 at 5 s mean the crate turned 20 degrees between the two
        // samples.
        Assert.InRange(crate.transform.localEulerAngles.y, 259.9f, 260.1f);
        Host.Run(2.5f);
        Assert.InRange(crate.transform.localEulerAngles.y, 279.9f, 280.1f);
        Host.Run(54.9f);
        // By 59.9 s the crate's local x is between 99 and 100. 0.2 s later it is gone, and
        // Assert.False relies on a destroyed Object testing false.
        Assert.InRange(crate.transform.localPosition.x, 99, 100);
        Host.Run(0.2f);
        Assert.False(crate);
    }

    /// <summary>
    /// Columns are pattern, level, HaveToChange, the gold expected (50, 55, 60 for levels 1, 2, 3),
    /// and the score afterwards. Only Common with HaveToChange false takes a point off.
    /// </summary>
    [Theory]
    [InlineData(GamePattern.Common, 1, false, 50, -1)]
    [InlineData(GamePattern.Common, 3, true, 60, 0)]
    [InlineData(GamePattern.PvpRace, 2, false, 55, 0)]
    public void ArrowHittingACrateStillInPlayStopsItAndBanksHalfTheLevelsCopper(GamePattern pattern, int level, bool change, int gold, int score)
    {
        Scene.Managers();
        GameManager.Instance.SetamePattern = pattern;
        GameManager.Instance.NowLevel = level;
        GameManager.Instance.HaveToChange = change;
        ParadropMananger crate = Crate();
        Arrow arrow = Fire();
        Host.Run(1);
        Assert.False(crate.MeshRenderer.enabled || crate.BoxCollider.enabled || arrow.gameObject.activeSelf);
        Assert.True(crate.ParticleSystem.isPlaying && crate.baoza.isPlaying && crate.Coins_Text.gameObject.activeSelf && crate.canvas.gameObject.activeSelf);
        Assert.Equal("+" + gold, crate.Coins_Text.text);
        Assert.Equal(gold, SaveData.Instance.PlayerGold);
        Assert.Equal(score, Score());
        Vector3 at = crate.transform.localPosition, heading = crate.transform.localEulerAngles;
        // A minute later the hit crate is where it was hit and faces the same way. Without a hit,
        // the crossing test shows the crate being removed by then.
        Host.Run(60);
        Assert.False(crate.canvas.gameObject.activeSelf);
        Near(at, crate.transform.localPosition, 0.01f);
        Near(heading, crate.transform.localEulerAngles, 0.01f);
        // A second crate: the next hit opens it, not the one already opened.
        ParadropMananger second = Crate();
        Fire();
        Host.Run(1);
        Assert.False(second.BoxCollider.enabled);
        Assert.Equal("+" + gold, second.Coins_Text.text);
        // Gold reaches twice the per-crate amount, so each crate banks once.
        Assert.Equal(2 * gold, SaveData.Instance.PlayerGold);
    }

    [Theory]
    [InlineData(8, 8, 0.5f, 0.25f, 4, 2)]
    public void MarkPaintsTheBoltsPixelsOfAlphaFromAFifthAtTheUvPoint(int width, int height, float u, float v, int x, int y)
    {
        Arrow arrow = Scene.Arrow(null);
        arrow.bolt = new Texture2D(2, 2);
        Color solid = new Color(1, 0, 0), faint = new Color(0, 1, 0, 0.2f);
        arrow.bolt.SetPixel(0, 0, solid);
        arrow.bolt.SetPixel(1, 0, faint);
        arrow.bolt.SetPixel(0, 1, new Color(1, 1, 1, 0.19f));
        var texture = new Texture2D(width, height);
        var renderer = new GameObject("Wheel").AddComponent<MeshRenderer>();
        renderer.material.mainTexture = texture;
        arrow.SetColor(renderer, new Vector3(u, v));
        Assert.Equal(solid, texture.GetPixel(x, y));
        // An alpha of exactly 0.2 is copied one pixel to the right, while 0.19 is not, so a fifth
        // is an inclusive threshold.
        Assert.Equal(faint, texture.GetPixel(x + 1, y));
        // The skipped 0.19 pixel leaves its target at the clear colour an untouched texture reads
        // here.
        Assert.Equal(Color.clear, texture.GetPixel(x, y + 1));
    }
}
