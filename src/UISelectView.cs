/*
 * Copies SaveData's gold and diamond counts into the two Text fields; call the matching refresh
 * after a count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectView : UIBase
{
    public GameObject AvatarBg;
    public Text text_Coins;
    public Text text_Diamond;

    public void FreshCoinsShow()
    {
        text_Coins.text = SaveData.Instance.PlayerGold.ToString();
    }

    public void FreshDiamondShow()
    {
        text_Diamond.text = SaveData.Instance.PlayerDiamond.ToString();
    }
}
