/*
 * Thank-you and rating screen with two pages. Each of its five buttons calls a matching
 * OrderCallback set by other code, so any page switching or navigation happens in those callbacks.
 * Calling a callback directly or through Invoke behaves the same.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThanksView : UIBase
{
    public GameObject DoYouLikePage;
    public GameObject GoToCommitPage;
    public Button btn_PlayMore;
    public Button btn_Yes;
    public Button btn_CloseDoYouLike;
    public Button btn_CloseGoToCommit;
    public Button btn_GoToCommit;
    public OrderCallback OnClickPlayMore;
    public OrderCallback OnClickYes;
    public OrderCallback OnClickCloseDoYouLike;
    public OrderCallback OnClickCloseGoToCommit;
    public OrderCallback OnClickGoToCommit;

    /// <summary>
    /// Listeners are added in Start, so every callback must be assigned before a button is pressed.
    /// </summary>
    private void Start()
    {
        btn_PlayMore.onClick.AddListener(PlayMore);
        btn_Yes.onClick.AddListener(Yes);
        btn_CloseDoYouLike.onClick.AddListener(CloseDoYouLike);
        btn_CloseGoToCommit.onClick.AddListener(CloseGoToCommit);
        btn_GoToCommit.onClick.AddListener(GoToCommit);
    }
    private void PlayMore()
    {
        OnClickPlayMore();

    }

    private void Yes()
    {
        OnClickYes();

    }

    private void CloseDoYouLike()
    {
        OnClickCloseDoYouLike.Invoke();
    }

    private void CloseGoToCommit()
    {
        OnClickCloseGoToCommit.Invoke();
    }

    private void GoToCommit()
    {
        OnClickGoToCommit.Invoke();
    }
}
