/*
 * Builds a level-select screen out of bare objects and checks how each tile reads the save data:
 * medals, the current level, locks and the avatar marker that follows the current tile. Screen
 * wires every tile while its container is inactive, activates it, runs a frame, then calls
 * SetStatus on each tile in level order. A last test drives a Battle level through its set-up
 * calls and samples its motions over time.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : HostTest
{
    /// <summary>
    /// Each sprite is its own instance so Assert.Same can tell which one a tile or medal received.
    /// </summary>
    static readonly Sprite Complete = new Sprite(), Unlock = new Sprite(), Now = new Sprite();
    static readonly Sprite Gold = new Sprite(), Silver = new Sprite(), Copper = new Sprite();

    /// <summary>
    /// Levels first to last become tiles named by number, five to a Page: Screen(1, 10) gives pages
    /// 1-5 and 6-10, Screen(25, 30) gives 25-29 and a page holding 30 alone. Medal is added before
    /// Lock, so it is child 0, which AssertTile relies on.
    /// </summary>
    static BgItemScript[] Screen(int first, int last)
    {
        var view = new GameObject("UISelectView").AddComponent<UISelectView>();
        view.AvatarBg = Scene.Child(view.gameObject, "AvatarBg");
        Scene.Child(view.AvatarBg, "过关闪光1").AddComponent<ParticleSystem>().gameObject.SetActive(false);
        var content = new GameObject("Content");
        // Unity defers Awake on components of an inactive object, so the tiles wake only after
        // every sprite is assigned.
        content.SetActive(false);
        var tiles = new BgItemScript[last - first + 1];
        GameObject page = null;
        for (int i = 0; i < tiles.Length; i++)
        {
            // A new Page starts at every fifth tile; the others reuse the last one.
            page = i % 5 == 0 ? Scene.Child(content, "Page") : page;
            GameObject tile = Scene.Child(page, (first + i).ToString());
            tile.AddComponent<Image>();
            Scene.Child(tile, "Medal").AddComponent<Image>();
            Scene.Child(tile, "Lock");
            BgItemScript item = tiles[i] = tile.AddComponent<BgItemScript>();
            item.CompleteSprite = Complete;
            item.UnlockTarget = Unlock;
            item.NowTarget = Now;
            item.GoldSprite = Gold;
            item.SliverSprite = Silver;
            item.CopperSprite = Copper;
        }
        content.SetActive(true);
        Host.Frame();
        foreach (BgItemScript tile in tiles)
        {
            tile.SetStatus();
        }
        return tiles;
    }

    /// <summary>
    /// Lock must show exactly when the tile has the Unlock sprite, and Medal only when a medal
    /// sprite is expected.
    /// </summary>
    static void AssertTile(BgItemScript tile, Sprite sprite, Sprite medal)
    {
        Image image = tile.transform.GetChild(0).GetComponent<Image>();
        Assert.Same(sprite, tile.GetComponent<Image>().sprite);
        Assert.Equal(medal != null, image.gameObject.activeSelf);
        Assert.Same(medal, image.sprite);
        Assert.Equal(sprite == Unlock, tile.transform.Find("Lock").gameObject.activeSelf);
    }

    [Fact]
    public void TilesShowMedalsCurrentLevelAndLocks()
    {
        // Medal values 1, 2 and 3 map to Gold, Silver and Copper; NowLevel 4 makes tile index 3
        // current, and level 10 beyond it stays locked.
        int[] medals = SaveData.Instance.LevelMedal;
        medals[0] = 1;
        medals[1] = 2;
        medals[2] = 3;
        SaveData.Instance.NowLevel = 4;
        BgItemScript[] tiles = Screen(1, 10);
        AssertTile(tiles[0], Complete, Gold);
        AssertTile(tiles[1], Complete, Silver);
        AssertTile(tiles[2], Complete, Copper);
        AssertTile(tiles[3], Now, null);
        AssertTile(tiles[9], Unlock, null);
        Transform avatar = Object.FindObjectOfType<UISelectView>().AvatarBg.transform;
        ParticleSystem flash = avatar.GetChild(0).GetComponent<ParticleSystem>();
        Assert.Same(tiles[3].transform, avatar.parent);
        Assert.Equal(new Vector3(0, 90, 0), avatar.localPosition);
        Assert.True(avatar.gameObject.activeSelf && flash.isPlaying && flash.gameObject.activeSelf);
        // At 0.5 s the flash still shows; by 1.5 s it is hidden and the avatar sits at local
        // height about 73, checked to one decimal.
        Host.Run(0.5f);
        Assert.True(flash.gameObject.activeSelf);
        Assert.Equal(0, tiles[0].transform.parent.GetSiblingIndex());
        Host.Run(1);
        Assert.False(flash.gameObject.activeSelf);
        Assert.Equal(73, avatar.localPosition.y, 1);
    }

    [Fact]
    public void CurrentLevelOnMultipleOf13To15BringsPageToFront()
    {
        // Level 26 is tile index 1 of Screen(25, 30), on the first of two pages; that page is
        // still sibling 0 at 0.15 s and the last sibling by 0.25 s.
        SaveData.Instance.NowLevel = 26;
        Transform page = Screen(25, 30)[1].transform.parent;
        Host.Run(0.15f);
        Assert.Equal(0, page.GetSiblingIndex());
        Host.Run(0.1f);
        Assert.Equal(1, page.GetSiblingIndex());
    }

    [Fact]
    public void PassedTileHidesAvatarForTheNext()
    {
        BgItemScript[] tiles = Screen(1, 2);
        GameObject avatar = Object.FindObjectOfType<UISelectView>().AvatarBg;
        // The save changes after Screen, so only these explicit calls see it: the passed tile
        // hides the avatar, then the current tile shows and parents it.
        SaveData.Instance.LevelMedal[0] = 1;
        SaveData.Instance.NowLevel = 2;
        tiles[0].SetStatus();
        Assert.False(avatar.activeSelf);
        tiles[1].SetStatus();
        Assert.True(avatar.activeSelf);
        Assert.Same(tiles[1].transform, avatar.transform.parent);
    }

    [Fact]
    public void BattleSetsUpLevelWhoseTargetMovesThroughItsPointsAndWhoseFanAndDummyTurn()
    {
        var level = new GameObject("Level");
        Battle battle = level.AddComponent<Battle>();
        GameObject target = Scene.Child(level, "Target");
        GameObject slider = Scene.Child(Scene.Child(level, "Path"), "Slider");
        GameObject fan = Scene.Child(level, "Fan");
        GameObject dummy = Scene.Child(level, "Dummy");
        battle.关卡数 = 7;
        battle.射击靶子 = battle.任意物体__设置父物体可用 = target;
        battle.射击靶子位置 = new Vector3(1, 2, 3);
        battle.射击靶子角度 = new Vector3(0, 90, 0);
        battle.射击靶子大小 = new Vector3(2, 2, 2);
        battle.运动物体 = battle.父物体 = slider;
        battle.SetLevel();
        battle.SetTargetPos();
        battle.SetTargetRotate();
        battle.SetScale();
        battle.SetParent();
        Assert.Equal("7", battle.name);
        Assert.Equal(new Vector3(1, 2, 3), target.transform.localPosition);
        Assert.Equal(90, target.transform.localEulerAngles.y, 3);
        Assert.Equal(new Vector3(2, 2, 2), target.transform.localScale);
        Assert.Same(slider.transform, target.transform.parent);
        // This first AddSport runs on slider with 运动类型 still unset; 移动点数量 = 3 makes AddGameobject
        // size 点的坐标 to three points.
        battle.AddSport();
        battle.移动点数量 = 3;
        battle.AddGameobject();
        battle.点的坐标[0] = new Vector3(-6, 0, 0);
        battle.点的坐标[1] = new Vector3(0, 2, 0);
        battle.点的坐标[2] = new Vector3(6, 0, 0);
        battle.SetPointVec();
        foreach (WaveMoveScript.moveData point in battle.点的具体属性设置)
        {
            point.StopTime = point.moveTime = 0.5f;
        }
        battle.循环方式 = GamEnum.MoveType.Yoyo;
        battle.移动周期 = 2;
        battle.移动完是否销毁 = battle.开始是否直接移动到第一个点 = true;
        battle.SetMoveFinal();
        battle.运动类型 = Sports.转动;
        battle.运动物体 = fan;
        battle.AddSport();
        battle.自转偏移角度 = 90;
        battle.旋转轴 = GamEnum.RotateType.Y;
        battle.是否往回转 = GamEnum.LoopMode.Yoyo;
        battle.转动旋转周期 = 0.5f;
        battle.暂停时间 = 1;
        battle.SetRotateFinal();
        battle.运动类型 = Sports.倒下站立;
        battle.运动物体 = battle.需要起立的物体 = dummy;
        battle.AddSport();
        battle.起立物体的初始角度 = new Vector3(0, 0, 90);
        battle.站立角度 = -90;
        battle.哪个轴站立 = ObjectStandUp.StandDirection.Z;
        battle.多久起立一次 = battle.站立持续时间 = 1.5f;
        battle.SetStanUpInit();
        battle.SetStandFinal();
        // Yoyo takes slider out and back, so the fourth sample returns to the middle point;
        // samples fall at 0.75, 2.25, 3.75 and 5.25 s.
        Vector3[] points = { new Vector3(-6, 0, 0), new Vector3(0, 2, 0), new Vector3(6, 0, 0), new Vector3(0, 2, 0) };
        Host.Run(0.75f);
        for (int i = 0; i < points.Length; i++)
        {
            Assert.Equal(points[i], slider.transform.localPosition);
            Assert.Equal(i % 2 == 0 ? 90 : 0, fan.transform.localEulerAngles.y, 3);
            Assert.Equal(i % 2 == 0 ? 90 : 0, dummy.transform.localEulerAngles.z, 3);
            Host.Run(1.5f);
        }
        // A destroyed Unity object converts to false.
        Assert.False(slider);
        // A motion already there is kept, and the field takes it.
        battle.站立倒下动作脚本 = null;
        // 运动类型 and 运动物体 still hold Sports.倒下站立 and dummy, so this call targets dummy again.
        battle.AddSport();
        Assert.Same(dummy.GetComponent<ObjectStandUp>(), battle.站立倒下动作脚本);
    }
}
