/*
 * Checks the camera scripts that ride on an arrow and the archer's draw-and-release control. Each
 * test runs the simulated host for set times, then reads positions, angles, clip times and
 * GameManager flags. Cam and Camera1 build an arrow inactive, add the camera child and its script,
 * then activate it so the script wakes with its children in place. The archer tests share the ani
 * and archer fields, which Archer fills at the start of each test. Cloner builds a row whose posed
 * template CloneScript copies.
 */
using GamEnum;
using UnityEngine;
using Xunit;

public class CameraArcherTests : HostTest
{
    static GameManager Gm { get { return GameManager.Instance; } }

    // An arrow with FollowObj and a camera of that name.
    static Transform Cam(string name)
    {
        GameObject arrow = Scene.Arrow(null, false).gameObject;
        Scene.Child(arrow, "FollowObj");
        GameObject cam = Scene.Child(arrow, name);
        cam.AddComponent<CameraFollow>();
        arrow.SetActive(true);
        return cam.transform;
    }

    [Fact]
    public void Camera1ClosesInThenTuPoolsIt()
    {
        Scene.Managers();
        // Both arrows carry FollowCamera1. The second is made an NPC arrow, and its camera is
        // checked after the switch to PvpClassic.
        Transform cam = Cam("FollowCamera1"), npc = Cam("FollowCamera1");
        npc.parent.GetComponent<Arrow>().GetArrow = ArrowType.Npc;
        Gm.DistanceIndex = 0.5f;
        Gm.NowTargetName = "Tu";
        Host.Run(0.2f);
        // At 0.2 s the camera has closed in to about 1.6 behind its arrow.
        Near(new Vector3(0.095f, 0.149f, -1.59f), cam.localPosition, 0.01f);
        // Faces the arrow, at the origin.
        Near(cam.position / -cam.position.magnitude, cam.forward, 0.03f);
        Host.Run(0.2f);
        Transform pool = ArrowController.Instance.ArrowPool.transform;
        Vector3 end = new Vector3(-0.1f, 0.1f, -1);
        // By 0.4 s, with target Tu, the camera is parented to the arrow pool and stands at (-0.1,
        // 0.1, -1) in world space.
        Assert.Same(pool, cam.parent);
        Near(end, cam.position);
        Gm.SetamePattern = GamePattern.PvpClassic;
        Host.Run(0.4f);
        Near(end, npc.localPosition);
        // Under PvpClassic the NPC camera reaches the same offset but stays a child of its arrow.
        Assert.NotSame(pool, npc.parent);
    }

    [Fact]
    public void NpcCamera2PullsBackThenSlides()
    {
        Scene.Managers();
        Transform cam = Cam("FollowCamera2"), obj = cam.parent.Find("FollowObj");
        cam.parent.GetComponent<Arrow>().GetArrow = ArrowType.Npc;
        Gm.CameraSpeed = 2;
        Host.Run(0.55f);
        // With CameraSpeed 2, at 0.55 s FollowObj sits at z -0.5 while the camera has pulled back
        // to z -2.5, turned a few degrees.
        Near(new Vector3(-0.01f, 0.01f, -0.5f), obj.localPosition);
        Near(new Vector3(-0.155f, 0.096f, -2.5f), cam.localPosition, 0.01f);
        Near(new Vector3(2.95f, 8.85f, 0), cam.localEulerAngles, 0.1f);
        Host.Run(0.5f);
        // Half a second later the camera sits at z -2 facing straight ahead, and by 1.65 s it has
        // slid onto FollowObj.
        Near(new Vector3(-0.01f, 0.01f, -2), cam.localPosition);
        Near(Vector3.zero, cam.localEulerAngles);
        Host.Run(0.6f);
        Near(obj.localPosition, cam.localPosition);
    }

    [Fact]
    public void StopAllActiveRestartsTheSlideToFollowObj()
    {
        Scene.Managers();
        Transform early = Cam("FollowCamera2"), late = Cam("FollowCamera2");
        Gm.DistanceIndex = 1;
        Host.Run(0.3f);
        early.GetComponent<CameraFollow>().StopAllActive();
        Vector3 p = early.localPosition;
        Host.Run(0.25f);
        // The stopped camera holds still for 0.25 s, then slides to FollowObj within 0.8 s more.
        // The late camera, stopped at 1.35 s, reaches it within a second.
        Near(p, early.localPosition);
        Host.Run(0.8f);
        Near(early.parent.Find("FollowObj").localPosition, early.localPosition);
        late.GetComponent<CameraFollow>().StopAllActive();
        Host.Run(1);
        Near(late.parent.Find("FollowObj").localPosition, late.localPosition);
    }

    [Fact]
    public void OtherCameraDetachesThenReturns()
    {
        Scene.Managers();
        Transform cam = Cam("Camera3"), arrow = cam.parent;
        Gm.DistanceIndex = 0.5f;
        Host.Frame();
        arrow.position = new Vector3(0, 0, 20);
        Host.Run(0.3f);
        // At 0.3 s the camera's world z is -1 while the arrow stands at z 20, so it no longer
        // rides the arrow.
        Near(new Vector3(-0.05f, 0.05f, -1), cam.position);
        Host.Run(0.1f);
        Assert.Same(ArrowController.Instance.ArrowPool.transform, cam.parent);
        // At 0.4 s, now in the pool, it stands 2.1 behind the arrow (20 - 17.9) and 0.1 to its
        // left, turned 5 degrees about y.
        Near(new Vector3(-0.1f, 0, 17.9f), cam.position);
        Near(new Vector3(0, 5, 0), cam.eulerAngles);
    }

    // An arrow fired at a Doll 100 ahead, ArrowFollow on its Camera1.
    static Transform Camera1()
    {
        Scene.Managers();
        Scene.Target("8", "Doll", new Vector3(0, 0, 100));
        Arrow arrow = Scene.Arrow(null, false);
        arrow.transform.Find("Camera1").gameObject.AddComponent<ArrowFollow>();
        arrow.gameObject.SetActive(true);
        Gm.CameraSpeed = 4;
        Host.Frame();
        arrow.Fire(new Vector3(0, 0, 100));
        return arrow.transform.Find("Camera1");
    }

    [Fact]
    public void ArrowFollowBobsUntilArrowLands()
    {
        Transform cam = Camera1();
        Arrow arrow = cam.parent.GetComponent<Arrow>();
        // lo and hi start at 0, so the range always includes 0. The asserts need the bob to reach
        // about 0.06 each way while z stays at -1.
        float lo = 0, hi = 0;
        // The 600-frame cap ends the loop even if the arrow never lands.
        for (int i = 0; i < 600 && arrow._isFiring; i++)
        {
            Host.Frame();
            lo = Mathf.Min(lo, cam.localPosition.y);
            hi = Mathf.Max(hi, cam.localPosition.y);
            Assert.Equal(-1, cam.localPosition.z);
        }
        Assert.InRange(lo, -0.062f, -0.058f);
        Assert.InRange(hi, 0.058f, 0.062f);
        float y = cam.localPosition.y;
        Frames(30);
        // Once the arrow has landed, y stays exactly where it was for 30 frames.
        Assert.Equal(y, cam.localPosition.y);
    }

    [Fact]
    public void ArrowFollowOnlySwaysWithTarget()
    {
        Gm.HaveTarget = true;
        Transform cam = Camera1();
        Frames(23);
        // With HaveTarget set, the camera moves along x instead: -0.05 after 23 frames and 0.05
        // after 59, with y at 0 in both samples.
        Near(new Vector3(-0.05f, 0, 0), cam.localPosition);
        Frames(36);
        Near(new Vector3(0.05f, 0, 0), cam.localPosition);
    }

    /// <summary>
    /// xUnit makes a new class instance for every test, so these fields, set by Archer, are not
    /// shared between tests.
    /// </summary>
    Animation ani;
    CharacterControl archer;

    // An archer at (1, 2, 3), clips of 2 s.
    void Archer()
    {
        var go = new GameObject("Archer");
        go.transform.localPosition = new Vector3(1, 2, 3);
        ani = go.AddComponent<Animation>();
        ani.AddClip(new AnimationClip { name = "LaGong", length = 2 }, "LaGong");
        ani.AddClip(new AnimationClip { name = "SongShou", length = 2 }, "SongShou");
        ani.clip = ani.GetClip("LaGong");
        archer = go.AddComponent<CharacterControl>();
        Host.Frame();
    }

    static AudioSource Source()
    {
        return AudioManager.Instance.GetComponent<AudioSource>();
    }

    [Fact]
    public void DrawPlaysLaGongAndSoundAt2()
    {
        Archer();
        Gm.LaGongSpeed = 2;
        archer.LaGongDengDai();
        Frames(2);
        // The audio manager has no AudioSource before the first sound, so Source is null for two
        // frames and holds LaGong from the third.
        Assert.Null(Source());
        Frames(1);
        Assert.Equal("LaGong", Source().clip.name);
        Host.Run(1);
        Assert.Equal(1.5f * 63 / 60, ani["LaGong"].time, 3);
    }

    [Fact]
    public void ReleaseAt95AndSetObjState()
    {
        Archer();
        archer.LaGongDengDai();
        Host.Run(0.5f);
        // timeScale is halved before NextStep so the test can later check that ending the shot
        // restores it to 1.
        Time.timeScale = 0.5f;
        archer.NextStep();
        Assert.True(Gm.IsShoting);
        Frames(225);
        archer.LaGongDengDai();
        // Mid-shot, a draw call finds the SongShou clip set rather than LaGong.
        Assert.Same(ani.GetClip("SongShou"), ani.clip);
        Frames(6);
        Assert.False(Gm.IsShoting);
        Assert.Equal(1, Time.timeScale);
        archer.LaGongDengDai();
        // Once shooting has ended, the next draw sets LaGong again.
        Assert.Same(ani.GetClip("LaGong"), ani.clip);
        archer.SetObjState(1);
        // State 1 parks the archer at (1000, 1000, 1000), and state 0 restores the position it had
        // before.
        Assert.Equal(new Vector3(1000, 1000, 1000), archer.transform.localPosition);
        archer.SetObjState(0);
        Assert.Equal(new Vector3(1, 2, 3), archer.transform.localPosition);
    }

    [Fact]
    public void CancelRewindsDrawThenFreesIt()
    {
        Archer();
        // Cancelling with nothing drawn does not start a shot.
        archer.CancelBack();
        Assert.False(Gm.IsShoting);
        archer.LaGongDengDai();
        Host.Run(0.5f);
        // The clip is cleared so the later check sees LaGong set afresh by the next draw.
        Source().clip = null;
        archer.CancelBack();
        // Cancelling mid-draw marks the archer as shooting while the draw rewinds.
        Assert.True(Gm.IsShoting);
        Frames(6);
        archer.LaGongDengDai();
        Frames(7);
        // A draw call during the rewind does not interrupt it: 13 frames after the cancel the clip
        // is back at 0 and shooting has ended.
        Assert.Equal(0, ani["LaGong"].time);
        Assert.False(Gm.IsShoting);
        archer.LaGongDengDai();
        Host.Run(0.2f);
        Assert.Equal("LaGong", Source().clip.name);
        archer.OnClickCancel();
        Host.Run(0.2f);
        // OnClickCancel also rewinds the draw to 0 within 0.2 s.
        Assert.Equal(0, ani["LaGong"].time);
    }

    // Clones a posed template every third frame.
    static CloneScript Cloner(int length, bool again)
    {
        var row = new GameObject("Row");
        Transform item = Scene.Child(row, "Item").transform;
        item.localPosition = new Vector3(1, 2, 3);
        item.localEulerAngles = new Vector3(0, 90, 0);
        CloneScript cloner = row.AddComponent<CloneScript>();
        cloner.NeedCloneObj = item.gameObject;
        cloner.length = length;
        cloner.waittime = 0.05f;
        cloner.NeedContinueClone = again;
        return cloner;
    }

    [Fact]
    public void ClonesTemplateAfterCameraChangeUntilFull()
    {
        Gm.IsCameraChange = true;
        CloneScript once = Cloner(3, false), again = Cloner(3, true);
        Frames(10);
        // While IsCameraChange is set, the template is hidden and nothing is cloned.
        Assert.False(once.NeedCloneObj.activeSelf);
        Assert.Empty(once.ClonePool);
        Gm.IsCameraChange = false;
        Host.Frame();
        // Cloning starts on the first frame after the flag clears, then adds one more clone every
        // third frame up to length.
        Assert.Single(once.ClonePool);
        Frames(3);
        Assert.Equal(2, once.ClonePool.Count);
        Frames(30);
        // Thirty more frames leave the pool at 3, its length.
        Assert.Equal(3, once.ClonePool.Count);
        Transform last = once.ClonePool[2].transform;
        Assert.True(last.gameObject.activeSelf);
        Assert.Same(once.transform, last.parent);
        // A clone keeps the template's local pose under the row.
        Assert.Equal(new Vector3(1, 2, 3), last.localPosition);
        Near(new Vector3(0, 90, 0), last.localEulerAngles);
        once.ClonePool.Clear();
        again.ClonePool.Clear();
        Frames(10);
        Assert.Empty(once.ClonePool);
        // Once the pools are emptied, only the cloner with NeedContinueClone refills, back to 3.
        Assert.Equal(3, again.ClonePool.Count);
    }
}
