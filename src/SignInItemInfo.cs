/*
 * Fills one row of a seven-day sign-in list from a reward record: it stripes the background by
 * index, writes the localized day label and sets three reward slots. The record is kept so the day
 * label can be localized again when the FPSUILocalization message fires.
 */
using UnityEngine;

public class SignInItemInfo : MonoBehaviour {

    public GameObject itemBg;
    public UILabel dayBg;
    public UILabel dayNumber;

    public SignInRewardItem[] rewardItems;

    public UIButton GotBtn;
    public UIButton GetButton;
    public UIButton GettingBtn;

    GameDataEditor.GDESevenDayRewardData itemReward;
	// Use this for initialization
	void Start () {
        Messenger.AddListener("FPSUILocalization", OnLocalize);
	}

    void OnDestroy()
    {
        Messenger.RemoveListener("FPSUILocalization", OnLocalize);
    }
    public void onItemClick()
    {
    }

    public void setValue(int index, GameDataEditor.GDESevenDayRewardData reward)
    {
        itemReward = reward;
        // All three buttons are hidden and then GettingBtn alone is switched on, so each row shows
        // that state after setValue.
        GotBtn.gameObject.SetActive(false);
        GetButton.gameObject.SetActive(false);
        GettingBtn.gameObject.SetActive(false);
        // Even indices show itemBg and odd ones hide it, which alternates the rows.
        int parity = index % 2;
        if (parity == 0)
        {
            itemBg.SetActive(true);
        }
        else
        { 
            itemBg.SetActive(false);
        }
        dayBg.text = Localization.Format("lb-day", reward.Day.ToString());
        GettingBtn.gameObject.SetActive(true);
        // Diamonds and coins always go to slots 0 and 1 with type 0; for ItemType 4, slot 2 also
        // gets type 0.
        rewardItems[0].SetValue("Diamonds", 0, reward.Diamonds);
        rewardItems[1].SetValue("Coins", 0, reward.Coins);
        if (reward.ItemType == 4)
        {
            rewardItems[2].SetValue(reward.ItemName, 0, reward.ItemAmount);
        }
        else
        { 
            rewardItems[2].SetValue(reward.ItemName, reward.ItemAmount, reward.ItemAmount);
        }
        
    }

    void OnLocalize()
    {
        // Rows never filled by setValue are skipped.
        if (itemReward != null)
        {
            dayBg.text = Localization.Format("lb-day", itemReward.Day.ToString());
        }
    }
}
