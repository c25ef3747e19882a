using System;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using UnityEngine;

/// <summary>
/// The seven-day sign-in: one reward a day for the first seven days, the next day's on each new
/// server day. Progress is stored in xDataPrefs under "SevenDay".
/// </summary>
public class SevenDayPopup : BaseViewPage
{
    private const string SevenDayTag = "SevenDay";

    public UIGrid SevenDayList;
    /// <summary>A day's row: a SignInItemInfo.</summary>
    public GameObject SignInItemPrefab;

    readonly List<SignInItemInfo> _items = new List<SignInItemInfo>();
    bool doing = false;

    /// <summary>
    /// The days received, 0 to 7; the row at this index is the next day's.
    /// </summary>
    static int ReceiveDays
    {
        get { return xDataPrefs.Get<int>(SevenDayTag, "ReceiveDays"); }
        set { xDataPrefs.Set(SevenDayTag, "ReceiveDays", value); }
    }

    /// <summary>
    /// Server time of the last receive.
    /// </summary>
    static DateTime ReceiveTime
    {
        get { return xDataPrefs.Get<DateTime>(SevenDayTag, "ReceiveTime"); }
        set { xDataPrefs.Set(SevenDayTag, "ReceiveTime", value); }
    }

    /// <summary>
    /// A day is left and none was received on this server day; false while the server time is unknown.
    /// </summary>
    public static bool CanReceive
    {
        get { return ReceiveDays < 7 && NetworkTime.IsNewDay(ReceiveTime); }
    }

    public void showSignInItems()
    {
        if (_items.Count == 0)
        {
            var rewards = ItemsDataBase.Instance.SevenDayRewardInfo;
            for (int i = 0; i < rewards.Count; i++)
            {
                var go = NGUITools.AddChild(SevenDayList.gameObject, SignInItemPrefab);
                // The guide finds the first row by this name.
                go.name = "SignInItem" + i;
                var item = go.GetComponent<SignInItemInfo>();
                item.setValue(i, rewards[i]);
                _items.Add(item);
            }
            SevenDayList.Reposition();
        }
        Refresh();
        NetworkTime.Run(time => Refresh());
    }

    /// <summary>
    /// Received rows show "got", the next day's row "get" when it can be received, the rest "getting".
    /// </summary>
    void Refresh()
    {
        bool canReceive = CanReceive;
        for (int i = 0; i < _items.Count; i++)
        {
            bool get = canReceive && i == ReceiveDays;
            _items[i].GotBtn.gameObject.SetActive(i < ReceiveDays);
            _items[i].GetButton.gameObject.SetActive(get);
            _items[i].GettingBtn.gameObject.SetActive(i >= ReceiveDays && !get);
        }
        ReddotManager.Instance.NeedRefreshSevenDayDot = true;
    }

    /// <summary>
    /// Receives the next day's diamonds, coins and item, once the server confirms a new day: an item
    /// (type 4) is named by its EName, the fragments of a gun, armor or ally by its PName.
    /// </summary>
    public void OnReceive()
    {
        if (doing || !CanReceive) return;
        doing = true;
        NetworkTime.Run(time =>
        {
            if (CanReceive)
            {
                var reward = ItemsDataBase.Instance.SevenDayRewardInfo[ReceiveDays];
                ReceiveTime = time.Value;
                ReceiveDays += 1;
                GameManager.PlusOrMinusPlayerDiamond(reward.Diamonds);
                GameManager.PlusOrMinusPlayerCash(reward.Coins);
                AddItem(reward);
                Refresh();
            }
            doing = false;
        });
    }

    static void AddItem(GDESevenDayRewardData reward)
    {
        var dataBase = ItemsDataBase.Instance;
        switch ((ItemTypes)reward.ItemType)
        {
            case ItemTypes.Item:
                dataBase.GetItem(reward.ItemName).ItemsStock += reward.ItemAmount;
                return;
            case ItemTypes.Armor:
                dataBase.GetAllArmors().First(armor => armor.PName == reward.ItemName).CurrentFragments += reward.ItemAmount;
                return;
            case ItemTypes.Ally:
                dataBase.GetAllAllies().First(ally => ally.PName == reward.ItemName).CurrentFragments += reward.ItemAmount;
                return;
            default:
                dataBase.GetGunByPName(reward.ItemName).CurrentFragments += reward.ItemAmount;
                return;
        }
    }

    public void OnCloseBtnClick()
    {
        UIManager.Instance.ClosePopPage(this);
    }
}
