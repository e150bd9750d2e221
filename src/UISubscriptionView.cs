/*
 * Subscription screen that forwards its five buttons to OrderCallback fields set by other code,
 * and picks which of three text groups to show from saved deep-link data and the current time. On
 * enable, and through OutlookToSure, a coroutine checks whether the player is a subscriber. If so,
 * it can open a box that scales in, grants 60000 gold and 20 diamonds, records the grant time and
 * then closes itself. The iswait flag is shared by these coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISubscriptionView : UIBase
     
{
    public Button btn_Close;
    public Button btn_Buy;
    public Button btn_Restore;
    public Button btn_Privacy;
    public Button btn_Terms;
    public GameObject BoxPage;
    public GameObject Box;
    public GameObject obj_Diamond;
    public GameObject obj_Coins;
    public OrderCallback OnClickClose;
    public OrderCallback OnClickBuy;
    public OrderCallback OnClickRestore;
    public OrderCallback OnClickPrivacy;
    public OrderCallback OnClickTerms;
    public OrderCallback OnClickBox;
    public Text text_tryfor;
    public Text text_Qi;
    public Text text_Content;
    public Text text_COntentTips;
    public Text text_QiTips;
    public Text text_tryforTips;
    private bool isQi;
    private int seconds;  
    private System.DateTime NowTime;  
    /// <summary>
    /// isQi becomes true in Start when the current local time is later than this fixed moment.
    /// </summary>
    System.DateTime FutureTime = new System.DateTime(2019, 5, 20, 12, 0, 0);
    private bool iswait;
  
    void Start()
    {  
        btn_Close.onClick.AddListener(CloseFunc);
        btn_Buy.onClick.AddListener(BuyFunc);
        btn_Restore.onClick.AddListener(Restore);
        btn_Privacy.onClick.AddListener(PrivacyFunc);
        btn_Terms.onClick.AddListener(TermsFunc);
        NowTime = System.DateTime.Now;   
        if (FutureTime < NowTime)
        {
            isQi = true;
            //用户购买链接时间（FutureTime）小于当前时间NowTime
        }



        // The three text pairs are tryfor, Qi and Content. Each branch shows exactly one pair and
        // hides the other two.
        if (SaveData.Instance.HaveGetDeep)
        {
            // The Contains tests run in order, so a string holding both "force" and "seconds"
            // takes the "force" branch. In that branch btn_Close is not activated here. A value
            // matching none of the three branches leaves every text untouched.
            if (SaveData.Instance.DeepStr.Contains("force"))
            {
                text_tryfor.gameObject.SetActive(true);
                text_tryforTips.gameObject.SetActive(true);
                text_Qi.gameObject.SetActive(false);
                text_QiTips.gameObject.SetActive(false);
                text_Content.gameObject.SetActive(false);
                text_COntentTips.gameObject.SetActive(false);
            }

            else if (SaveData.Instance.DeepStr.Contains("seconds"))
            {
                // "seconds" is seven characters, so Remove(0, 7) keeps what follows it. For
                // example, "seconds5" gives 5, and the close button appears after 5 seconds.
                // int.Parse throws if the rest is not a whole number.
                string str = SaveData.Instance.DeepStr.Remove(0, 7);
                seconds = int.Parse(str);
                //开始股协程
                text_tryfor.gameObject.SetActive(true);
                text_tryforTips.gameObject.SetActive(true);
                text_Qi.gameObject.SetActive(false);
                text_QiTips.gameObject.SetActive(false);
                text_Content.gameObject.SetActive(false);
                text_COntentTips.gameObject.SetActive(false);
                StartCoroutine(waitToShowX(seconds));

            }

            else if (SaveData.Instance.DeepStr == "no")
            {
                btn_Close.gameObject.SetActive(true);
                if (isQi)
                {
                    text_Content.gameObject.SetActive(false);
                    text_COntentTips.gameObject.SetActive(false);
                    text_Qi.gameObject.SetActive(true);
                    text_QiTips.gameObject.SetActive(true);
                    text_tryfor.gameObject.SetActive(false);
                    text_tryforTips.gameObject.SetActive(false);

                }

                else
                {
                    text_Content.gameObject.SetActive(true);
                    text_COntentTips.gameObject.SetActive(true);
                    text_Qi.gameObject.SetActive(false);
                    text_QiTips.gameObject.SetActive(false);
                    text_tryfor.gameObject.SetActive(false);
                    text_tryforTips.gameObject.SetActive(false);
                }
            }

        }
        else
        {
            // Without deep-link data the screen behaves as in the "no" case: the close button
            // shows, and the text pair depends on isQi.
            btn_Close.gameObject.SetActive(true);
            if (isQi)
            {  
                text_Content.gameObject.SetActive(false);
                text_COntentTips.gameObject.SetActive(false);
                text_Qi.gameObject.SetActive(true);
                text_QiTips.gameObject.SetActive(true);
                text_tryfor.gameObject.SetActive(false);
                text_tryforTips.gameObject.SetActive(false);
            }

            else
            {
                text_Content.gameObject.SetActive(true);
                text_COntentTips.gameObject.SetActive(true);
                text_Qi.gameObject.SetActive(false);
                text_QiTips.gameObject.SetActive(false);
                text_tryfor.gameObject.SetActive(false);
                text_tryforTips.gameObject.SetActive(false);
            }  
        } 
    } 

    private void OnEnable()
    {
        // Passing a = true makes the check wait for the subscription check and the server time
        // before it decides to show the box.
        StartCoroutine(WaitToSureOpenOrNo(true, 0));
    }

    private void CloseFunc()
    {
        OnClickClose();
    }

    private void BuyFunc()
    {
        OnClickBuy();
    }

    private void Restore()
    {
        OnClickRestore();
    }

    private void PrivacyFunc()
    {
        OnClickPrivacy();
    }

    private void TermsFunc()
    {
        OnClickTerms();
    }

    public void OutToOpenClose()
    {
        btn_Close.gameObject.SetActive(true);
        
    }

    /// <summary>
    /// With the defaults (false, 0), a subscriber gets the box at once through the final else
    /// branch, with no daily time check.
    /// </summary>
    public void OutlookToSure(bool a=false,int buy=0)
    {
        StartCoroutine(WaitToSureOpenOrNo(a,buy));
    }
 

    IEnumerator WaitToSureOpenOrNo(bool a=false, int buy=0)
    {
        // Waits one frame before checking.
        yield return null;

        // A call that finds iswait set skips the whole check body.
        if (iswait) { }
        else
        {
            iswait = true;
            if (SaveData.Instance.HasBuySubscrip) //是订阅用户
            {
                if (a)
                {
                    yield return new WaitUntil(() => GameManager.Instance.CheckSubsComplete);
                }

                 
                // Read again after the wait, so a change made to the flag while waiting is seen.
                if (SaveData.Instance.HasBuySubscrip)
                {
                    if (a)
                    {  
                        // GetNowTime is followed by a wait on isGet and CanGetTime; both are reset
                        // afterwards so the next request waits again.
                        GameManager.Instance.GetNowTime();

                        yield return new WaitUntil(() => GameManager.Instance.isGet&&GameManager.Instance.CanGetTime);
                        GameManager.Instance.isGet = false;
                        GameManager.Instance.CanGetTime = false;
                        Debug.LogError(SaveData.Instance.SubsGetTime.DayOfYear + "  " + GameManager.Instance.nowTime.DayOfYear+"  "+ SaveData.Instance.SubsGetTime + GameManager.Instance.nowTime.Hour);

                        // The box is granted at most once per calendar day, and only from noon on.
                        // For example, a stored day 100 and a current day 101 at 13:00 show it,
                        // while 11:00 does not. A new year also passes through the Year test.
                        if (SaveData.Instance.SubsGetTime.DayOfYear < GameManager.Instance.nowTime.DayOfYear || SaveData.Instance.SubsGetTime.Year < GameManager.Instance.nowTime.Year)
                        {
                            if (GameManager.Instance.nowTime.Hour >= 12)
                            {
                                ShowBox();
                            }
                        }   
                    }  

                    else if (buy == 1)
                    {


                        GameManager.Instance.GetNowTime();

                        yield return new WaitUntil(() => GameManager.Instance.isGet && GameManager.Instance.CanGetTime);
                        GameManager.Instance.isGet = false;
                        GameManager.Instance.CanGetTime = false;
                        Debug.LogError(SaveData.Instance.SubsGetTime.DayOfYear + "  " + GameManager.Instance.nowTime.DayOfYear+"  "+ SaveData.Instance.SubsGetTime + GameManager.Instance.nowTime.Hour);

                        if (SaveData.Instance.SubsGetTime.DayOfYear < GameManager.Instance.nowTime.DayOfYear || SaveData.Instance.SubsGetTime.Year < GameManager.Instance.nowTime.Year)
                        {
                            if (GameManager.Instance.nowTime.Hour >= 12)
                            {
                                ShowBox();
                            }
                        }
                    }  

                    else
                    {
                        ShowBox();
                    }




                    if (!btn_Close.gameObject.activeSelf)
                    {
                        btn_Close.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                yield return null;
                Debug.LogError("未购买订阅");
            }
        } 

        iswait = false;
}


    public void ShowBox()
    {
        BoxPage.SetActive(true);
        // Starts from zero scale so the 1.2-second DOScale grows the box in; the reward follows
        // 0.3 seconds after the scale completes.
        Box.transform.localScale = Vector3.zero;
        Box.SetActive(true);
        Box.transform.DOScale(Vector3.one, 1.2F).OnComplete(delegate
        {
            StartCoroutine(waitToGetReward());
        });
    }

    IEnumerator waitToGetReward()
    {
        yield return new WaitForSeconds(0.3F);
        GetReward();
    }

    public void GetReward()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.reward, null, 0);
        Box.SetActive(false);
        obj_Diamond.transform.localScale = Vector3.zero;
        obj_Coins.transform.localScale = Vector3.zero;
        obj_Diamond.SetActive(true);
        obj_Coins.SetActive(true);
        obj_Diamond.transform.DOScale(Vector3.one, 0.3F);
        obj_Coins.transform.DOScale(Vector3.one, 0.3F);
        SaveData.Instance.PlayerGold += 60000;
        SaveData.Instance.PlayerDiamond += 20;
        // Storing nowTime is what the day and hour test in WaitToSureOpenOrNo compares against on
        // the next check.
        SaveData.Instance.SubsGetTime = GameManager.Instance.nowTime;
        // The coin and diamond counters are refreshed only when a UISelectView is present.
        if (MonoSingleton<UIManager>.Instance.GetUI<UISelectView>())
        {
            MonoSingleton<UIManager>.Instance.GetUI<UISelectView>().FreshCoinsShow();
            MonoSingleton<UIManager>.Instance.GetUI<UISelectView>().FreshDiamondShow();
        }      

        StartCoroutine(waitToCloseBox());

    }


    /// <summary>
    /// Hides the reward icons and the whole box page 2 seconds after the reward is granted.
    /// </summary>
    IEnumerator waitToCloseBox()
    {
        yield return new WaitForSeconds(2f);
        obj_Diamond.SetActive(false);
        obj_Coins.SetActive(false);
        BoxPage.SetActive(false);

        yield break;
    }

    /// <summary>
    /// The parameter shadows the seconds field; the delay is the value parsed in Start.
    /// </summary>
    IEnumerator waitToShowX(int seconds)
    {
        yield return new WaitForSeconds(seconds); 
        btn_Close.gameObject.SetActive(true);

        yield break;
    }

    
}
