/*
 * Exercises the computer opponent in the duel modes. Build assembles the status view, player and
 * robot cameras, three scoring rings and the robot; each test then plays or stages turns and reads
 * scores from PvpMananger and state from the robot and status view. NpcTurn hands over the turn
 * and waits for the robot's arrow to land, so a test can preset counts and scores and check the
 * outcome afterwards.
 */
using GamEnum;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class RobotTests : HostTest
{
    UIStatusView status;
    RobotCameraController robot;
    Camera player;
    /// <summary>
    /// Rings keyed by score, so a test can aim at or disable one by value.
    /// </summary>
    System.Collections.Generic.Dictionary<int, GameObject> rings = new System.Collections.Generic.Dictionary<int, GameObject>();

    /// <summary>The robot's scene: its view and cameras, three Doll rings worth 10, 8 and 5 as score dots, the robot.</summary>
    void Build(GamePattern pattern)
    {
        GameManager.Instance.SetamePattern = pattern;
        status = Scene.Managers();
        player = ArrowController.Instance.CharactorCamera;
        player.transform.localPosition = new Vector3(0, 1, -2);
        status.CanvasTran = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
        status.UiCamear = new GameObject("UiCamera").AddComponent<Camera>();
        status.HintPanel = new GameObject("HintPanel", typeof(RectTransform));
        status.HintPanel.SetActive(false);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        LevelManangr level = new GameObject("Level").AddComponent<LevelManangr>();
        foreach (int score in new[] { 10, 8, 5 })
        {
            // x = (score - 8) * 5 puts ring 10 at x = 10, ring 8 at 0 and ring 5 at -15, all at z
            // = 50; the thin box collider is what an aim ray can hit.
            GameObject ring = Scene.Target(score.ToString(), "Doll", new Vector3((score - 8) * 5, 0, 50));
            ring.GetComponent<BoxCollider>().size = new Vector3(6, 6, 0.2f);
            level.ScoreList.Add(new ScoreDot { Tran = ring.transform, Score = score });
            rings[score] = ring;
        }

        var go = new GameObject("Robot");
        // Kept inactive until every field is wired, since Unity postpones Awake on inactive
        // objects.
        go.SetActive(false);
        Animation ani = go.AddComponent<Animation>();
        foreach (string clip in new[] { "LaGong", "SongShou" })
        {
            ani.AddClip(new AnimationClip { name = clip }, clip);
        }
        robot = go.AddComponent<RobotCameraController>();
        robot.BossItem = Scene.Child(go, "BossItem");
        robot.arrowAni = Scene.Child(go, "arrowAni").transform;
        GameObject item = Scene.Child(robot.arrowAni.gameObject, "Item");
        for (int i = 1; i <= 10; i++)
        {
            Scene.Child(robot.BossItem, "Bow" + i).SetActive(false);
            Scene.Child(item, "Arrow" + i).SetActive(false);
        }
        robot.ArrowPool = new GameObject("RobotPool");
        // The template handed to the robot as Arrow carries FollowObj and two disabled follow
        // cameras.
        Arrow template = Scene.Arrow(new GameObject("Templates").transform, false);
        Scene.Child(template.gameObject, "FollowObj");
        foreach (string cam in new[] { "FollowCamera1", "FollowCamera2" })
        {
            GameObject follow = Scene.Child(template.gameObject, cam);
            follow.AddComponent<Camera>();
            follow.AddComponent<CameraFollow>();
            follow.SetActive(false);
        }
        robot.Arrow = template.gameObject;
        robot.RobotCamera = Scene.Child(go, "RobotCamera").AddComponent<Camera>();
        robot.RobotCamera.transform.localPosition = new Vector3(0, 2, -5);
        robot.BetweenCamera = new GameObject("BetweenCamera").AddComponent<Camera>();
        robot.Xian1 = Scene.Child(go, "Xian1");
        robot.Xian2 = Scene.Child(go, "Xian2");
        robot.exitposObj = Scene.Child(go, "exitpos");
        robot.recoverObj = Scene.Child(go, "recover");
        robot.RayStartPos = Scene.Child(go, "RayStartPos");
        robot.trailRenderer = Scene.Child(go, "trailRenderer").transform;
        go.SetActive(true);
        Host.Frame();
    }

    /// <summary>The NPC's turn as the game hands it over: from the robot camera's arrival to its arrow's landing.</summary>
    void NpcTurn(float seconds = 10)
    {
        robot.MoveBwtweenCamera(false);
        Host.Run(seconds);
    }

    [Fact]
    public void StartShowsARandomBowAndArrowAndTakesTheViewsParts()
    {
        Build(GamePattern.PvpRace);
        // Index i selects Arrow(i + 1), one Bow and a trail effect named with Instantiate's
        // (Clone) suffix.
        int index = GameManager.Instance.RobotArrowRandomIndex;
        Assert.True(robot.arrowAni.Find("Item/Arrow" + (index + 1)).gameObject.activeSelf);
        int shown = 0;
        for (int i = 0; i < 10; i++)
        {
            shown += robot.BossItem.transform.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        Assert.Equal(1, shown);
        Assert.Equal(player.transform.localPosition, robot.BetweenCamera.transform.localPosition);
        Assert.Same(status.HintPanel, robot.HintPanel);
        Assert.Same(status.CanvasTran, robot.CanvasTran);
        Assert.Same(status.UiCamear, robot.UICamear);
        Assert.Equal("Effect" + (index + 1) + "(Clone)", robot.trailRenderer.GetChild(0).name);
    }

    [Fact]
    public void RaceTurnGoesToTheRobotWhenThePlayerLandsAndBackWhenItsArrowLands()
    {
        Build(GamePattern.PvpRace);
        Arrow arrow = Scene.Arrow(null);
        Host.Frame();
        // By 2.5 s the player's 10 is scored and the between-camera sits at the robot camera's (0,
        // 2, -5); six seconds on the robot has matched the 10 and the current camera rides a
        // pooled arrow; 2.5 s more returns the turn to the player.
        arrow.Fire(rings[10].transform.position);
        Host.Run(2.5f);
        Assert.Equal(10, PvpMananger.Get().PlyerPvpShotScore);
        Assert.Equal(robot.RobotCamera.transform.localPosition, robot.BetweenCamera.transform.localPosition);
        Host.Run(6);
        Assert.Equal(1, robot.ArrowCount);
        Assert.Equal(10, PvpMananger.Get().NpcShotScore);
        Assert.Same(status.nowCamera.transform.parent, robot.ArrowPool.transform);
        Host.Run(2.5f);
        Assert.True(ArrowController.Instance.RaceCanShot);
        Assert.True(player.enabled);
        Assert.False(robot.RobotCamera.enabled);
    }

    [Fact]
    public void NpcArrowWhoseAimRayMissesEveryColliderStillFliesToItsDot()
    {
        Build(GamePattern.PvpRace);
        // With every collider off the aim ray hits nothing, yet the pooled arrow must end within
        // 0.01 of the dot chosen for a player score of 1.
        PvpMananger.Get().PlyerPvpShotScore = 1;
        foreach (GameObject ring in rings.Values)
        {
            ring.GetComponent<BoxCollider>().enabled = false;
        }
        NpcTurn();
        Vector3 dot = LevelManangr._instance().GetShotDot(1, ScoreType.HighMark).position;
        Near(dot, robot.ArrowPool.transform.GetChild(0).position, 0.01f);
    }

    [Fact]
    public void RaceEndsWhenTheFifthNpcArrowLands()
    {
        Build(GamePattern.PvpRace);
        // Four arrows already shot makes this the fifth: it scores 8, loads Balance and stops
        // further shots.
        robot.ArrowCount = 4;
        NpcTurn();
        Assert.Equal(8, PvpMananger.Get().NpcShotScore);
        Assert.Equal("Balance", SceneManager.GetActiveScene().name);
        Assert.False(ArrowController.Instance.RaceCanShot);
    }

    [Fact]
    public void ClassicPairTieTakesOneMoreArrowEachUntilThePlayersArrowsAreGoneAndADecidedPairStartsAgain()
    {
        Build(GamePattern.PvpClassic);
        PvpMananger pvp = PvpMananger.Get();
        // A 10-10 tie leaves ArrowCount at 1 and gives the player another shot.
        robot.ArrowCount = 1;
        pvp.PlyerPvpShotScore = 10;
        NpcTurn();
        Assert.Equal(10, pvp.NpcShotScore);
        Assert.Equal(1, robot.ArrowCount);
        Assert.True(ArrowController.Instance.RaceCanShot);

        ArrowController.Instance.RaceCanShot = false;
        // The tie at 20 comes with the player out of arrows, so CannotGoon is set and no shot is
        // offered.
        pvp.PlyerPvpShotScore = 20;
        status.ArrowCount = 0;
        NpcTurn();
        Assert.Equal(20, pvp.NpcShotScore);
        Assert.True(status.CannotGoon);
        Assert.False(ArrowController.Instance.RaceCanShot);

        // At 33 against the robot's extra arrow the pair is decided: the count and both scores
        // drop to 0.
        pvp.PlyerPvpShotScore = 33;
        NpcTurn();
        Assert.Equal(0, robot.ArrowCount);
        Assert.Equal(0, pvp.NpcShotScore + pvp.PlyerPvpShotScore);
        Assert.True(status.CannotGoon);
        Assert.False(ArrowController.Instance.RaceCanShot);
    }

    [Fact]
    public void ClickDuringTheNpcTurnShowsTheHintForTwoSecondsUnlessOnAnEmoji()
    {
        Build(GamePattern.PvpRace);
        // The second click, 1 s later, neither moves nor extends the hint, so it is gone 2.2 s
        // after the first.
        robot.MoveBwtweenCamera(false);
        Host.Frame();
        Host.Click(new Vector3(30, 40, 0));
        Host.Frame();
        Assert.True(status.HintPanel.activeSelf);
        Host.Run(1);
        Host.Click(new Vector3(5, 5, 0));
        Host.Frame();
        Assert.Equal(new Vector3(30, 40, 0), status.HintPanel.transform.localPosition);
        Host.Run(1.2f);
        Assert.False(status.HintPanel.activeSelf);

        EventSystem.current.SetSelectedGameObject(new GameObject("EmojiButton"));
        Host.Click(new Vector3(5, 5, 0));
        Host.Frame();
        Assert.False(status.HintPanel.activeSelf);
    }

    [Fact]
    public void ShotDotAimsHighToCatchUpAndLowerByTheLead()
    {
        LevelManangr level = LevelManangr._instance();
        Assert.Null(level.GetShotDot(1, ScoreType.HighMark));
        // Dots go in unsorted, so 7 giving 8 rather than the earlier 10 shows selection by score,
        // not list order; LowGrade gives 8 for 0, 5 for 4 and 2 for 12.
        foreach (int score in new[] { 5, 10, 2, 8 })
        {
            level.ScoreList.Add(new ScoreDot { Tran = new GameObject(score.ToString()).transform, Score = score });
        }
        Assert.Equal("8", level.GetShotDot(7, ScoreType.HighMark).name);
        Assert.Equal("10", level.GetShotDot(11, ScoreType.HighMark).name);
        Assert.Equal("8", level.GetShotDot(0, ScoreType.LowGrade).name);
        Assert.Equal("5", level.GetShotDot(4, ScoreType.LowGrade).name);
        Assert.Equal("2", level.GetShotDot(12, ScoreType.LowGrade).name);
    }
}
