/*
 * Drives a tutorial that steps forward through numbered stages, where SetStep shows and hides
 * masks, texts and buttons for each stage. Coroutines wait on GameManager flags or fixed delays to
 * move the stages along, to pause the game and to enable Continue. NeedToPause is public state
 * toggled across stages. At stage 8 the screen fades to a mask, marks the tutorial passed and
 * loads the "Select" scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITutorialView : UIBase
{
    /// <summary>
    /// True at start; step 1 clears it after 0.3 seconds, steps 3 and 5 set it again and steps 4
    /// and 6 clear it.
    /// </summary>
    public bool NeedToPause = true;
    public GameObject Mask1;
    public GameObject Mask2;
    public GameObject Mask3;
   
    public GameObject HiText;
    public GameObject TouchText;
    public GameObject AimText;
    public GameObject AttentionText;
    public GameObject OneMoreText;
    public GameObject Complete;
    public GameObject text_Congratulation;
    public GameObject Finger;
    public Button btn_Continue;
    public Button btn_Skip;
    public Button btn_End;
    public OrderCallback OnClickContinue;
    public OrderCallback OnClickSkip;
    public OrderCallback OnClickEnd;
    public bool NeedToCover;
    private int step;
    private void Start()
    {
        btn_Continue.onClick.AddListener(Continue);
        btn_Skip.onClick.AddListener(Skip);
        btn_End.onClick.AddListener(End);
        // Continue stays disabled until waitToSetStep3 enables it, 0.9 seconds after step 3 or 5.
        btn_Continue.interactable = false;
        HiText.SetActive(true);
    }

    public void Continue()
    {
        OnClickContinue();
    }

    public void Skip()
    {
        OnClickSkip();
    }

    public void End()
    {
        OnClickEnd();
    }

    public void SetStep(int i)
    {
        // Steps only move forward, so a repeated or lower number is ignored. For example, after
        // step 3, SetStep(2) from waitToSetStep2 does nothing.
        if (step >= i)
        {
            return;
        }
        step = i;

        switch (i)
        {
            case 1:
                StartCoroutine(waitToSetPause());
                StartCoroutine(FingerAnim());
                Mask1.SetActive(true);
                Finger.SetActive(true);
                TouchText.SetActive(true);
                btn_Skip.gameObject.SetActive(true);
                // Places this view at the third sibling position; step 8 moves it to the last
                // position, which draws on top.
                transform.SetSiblingIndex(2);
                StartCoroutine(waitToGetDown());
                StartCoroutine(waitToSetStep2());
                break;
            case 2:
                Finger.SetActive(false);
                TouchText.SetActive(false);
                HiText.SetActive(false);
                AimText.SetActive(true);
                break;
            case 3:
                AimText.SetActive(false);
                Mask2.SetActive(true);
                AttentionText.SetActive(true);
                btn_Continue.gameObject.SetActive(true);
                StartCoroutine(waitToSetStep3());
                break;
            case 4:
                NeedToPause = false;
                Mask2.SetActive(false);
                btn_Continue.gameObject.SetActive(false);
                btn_Continue.interactable = false;
                break;
            case 5:
                AttentionText.SetActive(false);
                OneMoreText.SetActive(true);
                Mask2.SetActive(true);
                btn_Continue.gameObject.SetActive(true);
                StartCoroutine(waitToSetStep3());
                break;
            case 6:
                NeedToPause = false;
                Mask2.SetActive(false);
                btn_Continue.gameObject.SetActive(false);
                break;
            case 7:
                NeedToPause = true;
                btn_Skip.gameObject.SetActive(false);
                OneMoreText.SetActive(false);
                Complete.SetActive(true);
                text_Congratulation.SetActive(true);
                MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.newExcellent, null, 0);
                break;
            case 8:
                transform.SetAsLastSibling();
                Complete.SetActive(false);
                Mask3.SetActive(true);
                // Fades the mask to opaque over 0.9 seconds; the scene load follows 1.1 seconds
                // after this step.
                Mask3.transform.GetComponent<Image>().DOFade(1F, 0.9F);
                StartCoroutine(waitToCloseTutorail());
                break;
            default:
                break;
        }
    }

    IEnumerator waitToSetStep2()
    {
        // Moves on to step 2 as soon as GameManager reports that shooting is possible.
        yield return new WaitUntil(() => GameManager.Instance.CanShot);
        SetStep(2);
        yield break;
    }

    IEnumerator waitToSetStep3()
    {
        NeedToPause = true;
        yield return new WaitForSeconds(0.9F);
        btn_Continue.interactable = true;
        // The game is paused only after the 0.9-second delay, once Continue is usable.
        GameManager.Instance.PauseGame();

    }

    IEnumerator waitToGetDown()
    {
        yield return new WaitUntil(() => GameManager.Instance.isDown);
        Mask1.SetActive(false);
    }

    public void RecoverGame()
    {
        NeedToPause = false;
        GameManager.Instance.StartGame(); 
    }

    IEnumerator waitToCloseTutorail()
    {
        yield return new WaitForSeconds(1.1f);
        // Marks the tutorial as passed before loading, then returns the game mode to Common and
        // loads the "Select" scene.
        SaveData.Instance.HavePassedFirsTutorial = true;
        GameManager.Instance.SetamePattern = GamEnum.GamePattern.Common;
        GameManager.Instance.LoadScene("Select");
    }

    IEnumerator waitToSetPause()
    {
        yield return new WaitForSeconds(0.3f);
        NeedToPause = false;
    }

    IEnumerator FingerAnim()
    {
        // Each cycle rotates to 56 degrees over 1 second after a 0.2-second delay, then back over
        // 0.5 seconds after 1.5 seconds. That is 3.2 seconds in all, inside the 3.3-second wait,
        // so the cycles never overlap. The loop runs until the coroutine is stopped with its
        // object.
        while (true)
        { 
            Finger.transform.DOLocalRotate(new Vector3(0, 0, 56), 1F).SetDelay(0.2F).OnComplete(delegate
            {
                Finger.transform.DOLocalRotate(Vector3.zero, 0.5F).SetDelay(1.5F);
            });
            yield return new WaitForSeconds(3.3F);
        }

       
    }

    
}
