/*
 * Shows one daily reward with its amount, icon and background. When the reward is a fragment, the
 * icon comes from the month's fragment data. Pressing shows an item popup and releasing hides it.
 */
using UnityEngine;
using GameDataEditor;
using System;

public class DailyRewardItem : MonoBehaviour
{
    public UISprite Icon;
    public UILabel nameLabel;
    public UILabel amountLabel;
    public UILabel doubleLabel;
    public UILabel vipLevelLabel;
    public GameObject receiveTag;
    public GameObject selectTag;
    public GameObject doubleGroup;
    public GameObject DailyReddot;
    public GameObject ItemGroup;
    public UISprite bg;
    public UIButton clickButton;
    private string itemName;
    private int itemType;

    public void SetValue(GDEDailyRewardData data, int month) {
        itemName = data.ItemName;
        itemType = data.ItemType;
        // Maps month into 1..14 for non-negative input. For example, month 15 gives 15 % 14 + 1 =
        // 2, which selects the fragment reward.
        int seasonedMonth = month % 14 + 1;
        if (data.ItemKey.Equals("Fragment"))
        {
            GDEMonthFragmentData fragmentData = ItemsDataBase.Instance.GetMonthRewardByMonthId(seasonedMonth);
            amountLabel.text = data.RewardAmount.ToString("N0");
            // The background and the button's normal sprite are set together so the button keeps
            // the same frame when it returns to its normal state.
            bg.spriteName = "碎片图标";
            clickButton.normalSprite = "碎片图标";
            Icon.spriteName = fragmentData.ItemName;
            Icon.MakePixelPerfect();
        }
        else 
        {
            amountLabel.text = data.RewardAmount.ToString("N0");
            bg.spriteName = "普通图标";
            clickButton.normalSprite = "普通图标";
            Icon.spriteName = data.ItemName;
            Icon.MakePixelPerfect();
        }
        doubleGroup.SetActive(false);
    }

    public void hide()
    {
        ItemGroup.SetActive(false);
    }

    public void show()
    {
        ItemGroup.SetActive(true);
    }

    public void ItemPress()
    {
        DEBUG.Log("Press");
        // itemName is passed as stored, not localized, together with a fixed description text.
        UIManager.Instance.showItemView(gameObject.transform, itemName, "收集碎片，进阶装备");
    }

    public void ItemRelease()
    {
        DEBUG.Log("Release");
        UIManager.Instance.hideItemView();
    }
}
