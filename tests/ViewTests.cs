/*
 * Checks the subscription, thanks and tutorial screens against the save data and game state they
 * read. View builds any UIBase screen by reflection, giving each public field a hidden child of
 * its type and each OrderCallback a recorder that appends the field's name to clicks. Helpers read
 * visibility of objects or components and the AudioManager's current clip, and tests step time
 * with Host.Run or Frames to catch timed changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ViewTests : HostTest
{
    readonly List<string> clicks = new List<string>();

    // Built inactive as its prefab: each button, text and object a hidden child, each callback noting its name.
    static T View<T>(List<string> clicks) where T : UIBase
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T view = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields())
        {
            string name = f.Name;
            // Each callback captures its own name, so clicks records which field was invoked; bool
            // fields stay false.
            if (f.FieldType == typeof(OrderCallback))
            {
                f.SetValue(view, (OrderCallback)(() => clicks.Add(name)));
            }
            else if (f.FieldType != typeof(bool))
            {
                GameObject child = Scene.Child(go, name);
                child.SetActive(false);
                // GameObject fields get a child with an Image, other fields a component of their
                // own type.
                Component c = child.AddComponent(f.FieldType == typeof(GameObject) ? typeof(Image) : f.FieldType);
                f.SetValue(view, f.FieldType == typeof(GameObject) ? child : c);
            }
        }
        // Activating last lets the screen's Awake run with every field set.
        go.SetActive(true);
        return view;
    }

    static void Click(params Button[] buttons)
    {
        Array.ForEach(buttons, b => b.onClick.Invoke());
    }

    static bool Shown(object part)
    {
        // Takes a GameObject or a Component; any other type fails the cast.
        return (part as GameObject ?? ((Component)part).gameObject).activeSelf;
    }

    static bool On(params object[] parts)
    {
        return Array.TrueForAll(parts, Shown);
    }

    static bool Off(params object[] parts)
    {
        return !Array.Exists(parts, Shown);
    }

    static string Sound()
    {
        return MonoSingleton<AudioManager>.Instance.GetComponent<AudioSource>().clip.name;
    }

    [Fact]
    public void SubscriptionShowsCloseAndQiTextsCallsBackNoBoxUnpaid()
    {
        GameManager manager = GameManager.Instance;
        UISubscriptionView view = View<UISubscriptionView>(clicks);
        Host.Frame();
        // Unpaid with no deep link, close and the Qi texts show; clicks come back in pressing
        // order.
        Assert.True(On(view.btn_Close, view.text_Qi, view.text_QiTips));
        Assert.True(Off(view.text_Content, view.text_COntentTips, view.text_tryfor, view.text_tryforTips));
        Click(view.btn_Close, view.btn_Buy, view.btn_Restore, view.btn_Privacy, view.btn_Terms);
        Assert.Equal(new[] { "OnClickClose", "OnClickBuy", "OnClickRestore", "OnClickPrivacy", "OnClickTerms" }, clicks);
        Frames(3);
        view.OutlookToSure(false, 0);
        Frames(3);
        Assert.True(manager.CheckSubsComplete);
        Assert.False(SaveData.Instance.HasBuySubscrip);
        Assert.False(view.BoxPage.activeSelf);
    }

    [Fact]
    public void DeepLinkHidesCloseForForceAndSecondsUntilTheyPassLapsedSaveGetsNothing()
    {
        SaveData.Instance.HasBuySubscrip = true;
        SaveData.Instance.HaveGetDeep = true;
        SaveData.Instance.DeepStr = "force";
        // HasBuySubscrip is set with no SetPaid call, and three screens open under DeepStr force,
        // seconds5 and no.
        UISubscriptionView force = View<UISubscriptionView>(clicks);
        Host.Frame();
        SaveData.Instance.DeepStr = "seconds5";
        UISubscriptionView seconds = View<UISubscriptionView>(clicks);
        Host.Frame();
        SaveData.Instance.DeepStr = "no";
        UISubscriptionView no = View<UISubscriptionView>(clicks);
        // At 4.8 s force and seconds5 still hide close while no shows it; by 5.1 s seconds5
        // reveals close, force never does, and the saved subscription is cleared.
        Host.Run(4.8f);
        foreach (UISubscriptionView v in new[] { force, seconds })
        {
            Assert.True(On(v.text_tryfor, v.text_tryforTips));
            Assert.True(Off(v.btn_Close, v.text_Qi, v.text_QiTips, v.text_Content, v.text_COntentTips));
        }
        Assert.True(On(no.btn_Close, no.text_Qi, no.text_QiTips));
        Host.Run(0.3f);
        Assert.True(On(seconds.btn_Close));
        Assert.True(Off(force.btn_Close, force.BoxPage));
        Assert.False(SaveData.Instance.HasBuySubscrip);
    }

    [Fact]
    public void SubscriberGetsBoxFromNoonOnALaterDayOnly()
    {
        SubscriptionStore.SetPaid(true);
        GameManager manager = GameManager.Instance;
        SaveData.Instance.HaveGetDeep = true;
        SaveData.Instance.DeepStr = "force";
        SaveData.Instance.SubsGetTime = DateTime.Today;
        UISubscriptionView view = View<UISubscriptionView>(clicks);
        Frames(4);
        Assert.True(SaveData.Instance.HasBuySubscrip);
        Assert.True(On(view.btn_Close));
        Assert.False(view.BoxPage.activeSelf);
        SaveData.Instance.SubsGetTime = DateTime.Today.AddDays(-1);
        // Toggling the object runs the screen's enable-time work again with yesterday's date; the
        // box appears only from hour 12 on.
        view.gameObject.SetActive(false);
        view.gameObject.SetActive(true);
        Frames(4);
        Assert.Equal(manager.nowTime.Hour >= 12, view.BoxPage.activeSelf);
    }

    [Fact]
    public void BoxPaysAfterOneAndAHalfSecondsAndHidesTwoSecondsLater()
    {
        SubscriptionStore.SetPaid(true);
        GameManager manager = GameManager.Instance;
        SaveData.Instance.SubsGetTime = DateTime.Today;
        // Built first so the reward's update of its coin and diamond texts can be checked.
        UISelectView select = View<UISelectView>(clicks);
        UISubscriptionView view = View<UISubscriptionView>(clicks);
        Frames(4);
        view.OutlookToSure(false, 0);
        Host.Frame();
        Assert.True(On(view.BoxPage, view.Box));
        // The reward lands between 1.4 and 1.6 s: 60000 gold, 20 diamonds, SubsGetTime set to
        // nowTime, the reward sound, Box hidden; coins and diamonds still show at 3.4 s and are
        // gone by 3.7 s.
        Host.Run(1.4f);
        Assert.Equal(0, SaveData.Instance.PlayerGold);
        Host.Run(0.2f);
        Assert.Equal(60000, SaveData.Instance.PlayerGold);
        Assert.Equal(20, SaveData.Instance.PlayerDiamond);
        Assert.Equal(manager.nowTime, SaveData.Instance.SubsGetTime);
        Assert.Equal("60000", select.text_Coins.text);
        Assert.Equal("20", select.text_Diamond.text);
        Assert.Equal("reward", Sound());
        Assert.False(view.Box.activeSelf);
        Host.Run(1.8f);
        Assert.True(On(view.BoxPage, view.obj_Coins, view.obj_Diamond));
        Host.Run(0.3f);
        Assert.True(Off(view.BoxPage, view.obj_Coins, view.obj_Diamond));
    }

    [Fact]
    public void ThanksButtonsEachCallTheirOwnCallback()
    {
        UIThanksView view = View<UIThanksView>(clicks);
        Host.Frame();
        Click(view.btn_PlayMore, view.btn_Yes, view.btn_CloseDoYouLike, view.btn_CloseGoToCommit, view.btn_GoToCommit);
        Assert.Equal(new[] { "OnClickPlayMore", "OnClickYes", "OnClickCloseDoYouLike", "OnClickCloseGoToCommit", "OnClickGoToCommit" }, clicks);
    }

    [Fact]
    public void TutorialStepOneFollowsTouchAndShotAndNeverGoesBack()
    {
        UITutorialView view = View<UITutorialView>(clicks);
        Host.Frame();
        Assert.True(view.HiText.activeSelf);
        // Invoking onClick directly reaches the callbacks even while continue is non-interactable.
        Assert.False(view.btn_Continue.interactable);
        Click(view.btn_Continue, view.btn_Skip, view.btn_End);
        Assert.Equal(new[] { "OnClickContinue", "OnClickSkip", "OnClickEnd" }, clicks);
        view.SetStep(1);
        Frames(2);
        Assert.True(On(view.Mask1, view.Finger, view.TouchText, view.btn_Skip));
        // Pressing hides Mask1 for good, and after CanShot a repeated SetStep(1) does not restore
        // the finger.
        GameManager.Instance.isDown = true;
        Host.Frame();
        Assert.False(view.Mask1.activeSelf);
        view.SetStep(1);
        Assert.False(view.Mask1.activeSelf);
        GameManager.Instance.CanShot = true;
        Host.Frame();
        Assert.True(Off(view.Finger, view.TouchText, view.HiText));
        Assert.True(view.AimText.activeSelf);
        view.SetStep(1);
        Assert.False(view.Finger.activeSelf);
    }

    [Fact]
    public void TutorialPausesAtStepsThreeAndFiveAndEndsInSelect()
    {
        GameManager manager = GameManager.Instance;
        manager.SetamePattern = GamEnum.GamePattern.First;
        manager.LoadScene("Game");
        UITutorialView view = View<UITutorialView>(clicks);
        Host.Frame();
        view.SetStep(3);
        Assert.True(On(view.Mask2, view.btn_Continue));
        // Step 3 keeps play running until between 0.85 and 0.95 s, then enables continue and sets
        // timeScale to 0 until RecoverGame.
        Host.Run(0.85f);
        Assert.False(view.btn_Continue.interactable);
        Assert.Equal(1, Time.timeScale);
        Host.Run(0.1f);
        Assert.True(view.btn_Continue.interactable);
        Assert.Equal(0, Time.timeScale);
        view.RecoverGame();
        Assert.Equal(1, Time.timeScale);
        view.SetStep(4);
        Assert.True(Off(view.Mask2, view.btn_Continue) && !view.btn_Continue.interactable);
        view.SetStep(5);
        Assert.True(On(view.Mask2, view.OneMoreText, view.btn_Continue));
        Host.Run(1);
        Assert.Equal(0, Time.timeScale);
        view.RecoverGame();
        view.SetStep(6);
        Assert.True(Off(view.Mask2, view.btn_Continue));
        view.SetStep(7);
        Assert.True(On(view.Complete) && Off(view.btn_Skip));
        Assert.Equal("newExcellent", Sound());
        // Alpha is zeroed so its rise to 1 can be seen; the pass flag, the Common pattern and the
        // Select scene follow between 1 and 1.2 s.
        view.Mask3.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        view.SetStep(8);
        Assert.True(On(view.Mask3) && Off(view.Complete));
        Host.Run(1);
        Assert.Equal(1f, view.Mask3.GetComponent<Image>().color.a);
        Assert.False(SaveData.Instance.HavePassedFirsTutorial);
        Host.Run(0.2f);
        Assert.True(SaveData.Instance.HavePassedFirsTutorial);
        Assert.Equal(GamEnum.GamePattern.Common, manager.SetamePattern);
        Assert.Equal("Select", SceneManager.GetActiveScene().name);
    }
}
