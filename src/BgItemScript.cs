/*
 * Sets the look of one level button from saved progress. The button's name is parsed as its level
 * number. A nonzero LevelMedal entry marks the level completed and shows a medal. The level equal
 * to NowLevel becomes current and receives UISelectView's shared AvatarBg marker. Every other
 * level shows the lock. Awake must run before SetStatus, because it caches the Medal and Lock
 * children.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BgItemScript : MonoBehaviour 
{
    public Sprite CompleteSprite;
    public Sprite UnlockTarget;
    public Sprite NowTarget;
    
    GameObject Medal;
    GameObject Lock;

    public Sprite GoldSprite;
    public Sprite SliverSprite;
    public Sprite CopperSprite;

    UISelectView uISelectView;
    void Awake()
    {
        Medal = transform.GetChild(0).gameObject;
        Lock = transform.Find("Lock").gameObject;
    }
    

    public void SetStatus()
    {
        UISelectView uiSelect = MonoSingleton<UIManager>.Instance.GetUI<UISelectView>();
        // int.Parse throws if the name is not a number; level 1 reads LevelMedal[0].
        int index = int.Parse(transform.name);

        if (SaveData.Instance.LevelMedal[index - 1] != 0)
        {
            // Values 1, 2 and 3 pick gold, silver and copper. Any other nonzero value still counts
            // as completed but keeps the medal's current sprite.
            if (SaveData.Instance.LevelMedal[index - 1] == 1)
            {
                Medal.GetComponent<Image>().sprite = GoldSprite;
            }
            else if (SaveData.Instance.LevelMedal[index - 1] == 2)
            {
                Medal.GetComponent<Image>().sprite = SliverSprite;
            }
            else if (SaveData.Instance.LevelMedal[index - 1] == 3)
            {
                Medal.GetComponent<Image>().sprite = CopperSprite;
            }

            Medal.SetActive(true);
            Lock.SetActive(false);
            transform.GetComponent<Image>().sprite = CompleteSprite;
            if (transform.Find("AvatarBg") != null)
            {
                transform.Find("AvatarBg").gameObject.SetActive(false);
            }
        }
        else
        {
            if (index == SaveData.Instance.NowLevel)
            {
                transform.GetComponent<Image>().sprite = NowTarget;
                Lock.SetActive(false);

                // For example, levels 13, 14, 15, 26 and 28 match. After 0.2 s the button's parent
                // moves to the end of its sibling list, so it draws over the others.
                if (index % 15 == 0 || index % 14 == 0 || index % 13 == 0)
                {
                    Invoke("waittoSetLastPos", 0.2f);
                }

                GameObject go = uiSelect.AvatarBg;
                go.transform.SetParent(transform);
                go.transform.localPosition = new Vector3(0, 90);
                go.gameObject.SetActive(true);

                // Killing earlier tweens first stops repeated calls from stacking several bob
                // loops on the shared marker.
                go.transform.DOKill();
                go.transform.DOLocalMoveY(73f, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad);

                ParticleSystem ps = go.transform.Find("过关闪光1").GetComponent<ParticleSystem>();
                ps.gameObject.SetActive(true);
                ps.Play();
                // Tweening to its own position changes nothing; it only acts as a 0.6 s timer
                // before the flash is hidden.
                ps.transform.DOLocalMove(ps.transform.localPosition, 0.6f).OnComplete(()=> 
                {
                    ps.gameObject.SetActive(false);
                });
            }
            else
            {
                transform.GetComponent<Image>().sprite = UnlockTarget;
                Lock.SetActive(true);
                if (transform.Find("AvatarBg") != null)
                {
                    transform.Find("AvatarBg").gameObject.SetActive(false);
                }
            }

            if (Medal.gameObject.activeSelf)
            {
                Medal.SetActive(false);
            }
        }
    }

    private void waittoSetLastPos()
    {
        transform.parent.SetAsLastSibling();
    }
}
