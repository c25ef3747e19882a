/*
 * Runs a monthly daily-reward calendar whose state persists in xDataPrefs under the "DailyRewards"
 * tag: claims this month, last claim time, a month counter and related times. showDailyItems
 * builds one pooled cell per ItemsDataBase reward. It marks cells before ReceiveDays as claimed
 * and treats the cell at ReceiveDays as today's, which is clickable only when IsNewDay holds.
 * Update polls every 30 frames, rebuilding the grid when a new day is detected and keeping today's
 * highlight and the midnight countdown current. Tapping today's cell opens a popup; OnReceive then
 * fetches network time, and NetworkTimeAction grants the reward, doubled for enough VIP, and
 * records the claim.
 */
using System;
using System.Collections.Generic;
using Assets._Assets_.Scripts.UI.TweenUI;
using DG.Tweening;
using UnityEngine;

public class DailyRewardsViewPage : BaseViewPage
{
    private const string DailyTag = "DailyRewards";
    public UIGrid dailyRewardGrid;

    public UIScrollView scrollView;
    DailyRewardItem todayReward;
    GameDataEditor.GDEDailyRewardData todayData;

    public GameObject DescPop;
    public GameObject ReceivePopup;

    public UILabel TimeLabel;

    /// <summary>
    /// isStarted is set once the grid is built and is cleared only by InitDays, so showDailyItems
    /// builds at most once until then. doing is shared with OnReceive, so a claim in flight blocks
    /// a rebuild and a rebuild blocks a claim.
    /// </summary>
    bool isStarted = false;
    bool doing = false;

    /// <summary>
    /// One delegate instance is created lazily and reused, so that EventDelegate.Remove can match
    /// it on any cell.
    /// </summary>
    EventDelegate.Callback ReceiveCallback;

    public UISprite ReceivePopupBg;
    public UILabel ReceivePopupAmountLabel;
    public UISprite ReceivePopupIcon;

    public GameObject DoubleGroup;
    public UILabel DoubleVipLabel;

    static DateTime ReceiveTime
    {
        get { return xDataPrefs.Get<DateTime>(DailyTag, "ReceiveTime"); }
        set { xDataPrefs.Set(DailyTag, "ReceiveTime", value); }
    }

    int MonthRecord
    {
        get { return xDataPrefs.Get<int>(DailyTag, "MonthRecord"); }
        set { xDataPrefs.Set(DailyTag, "MonthRecord", value); }
    }

    DateTime CurrentMonth
    {
        get { return xDataPrefs.Get<DateTime>(DailyTag, "CurrentMonth"); }
        set { xDataPrefs.Set(DailyTag, "CurrentMonth", value); }
    }

    int ReceiveDays
    {
        get { return xDataPrefs.Get<int>(DailyTag, "ReceiveDays"); }
        // The stored value is clamped to 0–31; for example, setting 32 stores 31.
        set { xDataPrefs.Set(DailyTag, "ReceiveDays", Mathf.Clamp(value, 0, 31)); }
    }

    static DateTime TodayTime
    {
        get { return xDataPrefs.Get<DateTime>(DailyTag, "TodayTime"); }
        set { xDataPrefs.Set(DailyTag, "TodayTime", value); }
    }

    public static bool IsNewDay
    {
        // True when NetworkTime.IsNewDay reports a new day relative to the last claim time.
        get { return NetworkTime.IsNewDay(ReceiveTime); }
    }

    static bool IsNewToday
    {
        // A new day since TodayTime counts only while a claim is due. After today's claim it stays
        // false, so Update stops rebuilding.
        get { return IsNewDay ?  NetworkTime.IsNewDay(TodayTime) : false; }
    }

    public void showDailyItems()
    {
        if (!isStarted)
        {
            if (doing) return;
            doing = true;
            RemoveAllDailyItems();
            List<GameDataEditor.GDEDailyRewardData> rewards = ItemsDataBase.Instance.DailyRewardInfo;
            for (int i = 0; i < rewards.Count; i++)
            {
                AddDailyItem(i, rewards[i]);
            }

            dailyRewardGrid.Reposition();
            scrollView.ResetPosition();
            isStarted = true;
            doing = false;
        }

    }

    void RemoveAllDailyItems()
    {
        while (dailyRewardGrid.transform.childCount > 0)
        {
            foreach (Transform child in dailyRewardGrid.transform)
            {
                child.SetParent(null);
                UIPrefabPoolManager.Despawn(child.gameObject);
            }
        }
    }

    void AddDailyItem(int index, GameDataEditor.GDEDailyRewardData data)
    {
        if (ReceiveCallback == null)
        {
            ReceiveCallback = () =>
            {
                OpenReceivePopup();
            };
        }

        var go = UIPrefabPoolManager.Spawn("DayRewardItem");
        var item = go.GetComponent<DailyRewardItem>();
        // A pooled cell may still hold the claim handler from the day it was today's.
        EventDelegate.Remove(item.clickButton.onClick, ReceiveCallback);

        go.transform.SetParent(dailyRewardGrid.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        // Without network time, every cell is shown neutral, with no claimed or today markers and
        // no click handler.
        if (NetworkTime.UtcNow != null)
        {
            DateTime nowTime = NetworkTime.UtcNow.Value;

            // A claim dated in another month resets the count. For example, a last claim in March
            // seen in April sets ReceiveDays to 0, so the calendar restarts at the first cell.
            if (ReceiveTime.Year != nowTime.Year || ReceiveTime.Month != nowTime.Month)
                ReceiveDays = 0;

            // This runs for every cell, but only the first one in a new month increments, because
            // CurrentMonth is updated right away.
            if (CurrentMonth.Year != nowTime.Year || CurrentMonth.Month != nowTime.Month)
            {
                MonthRecord += 1;
                CurrentMonth = nowTime;
            }

            item.SetValue(data, MonthRecord);

            item.DailyReddot.SetActive(false);
            // With ReceiveDays 3, cells 0–2 are tagged claimed, cell 3 is today's, and cells 4 and
            // up stay blank.
            if (index < ReceiveDays)
            {
                item.receiveTag.SetActive(true);
                item.selectTag.SetActive(false);
            }

            else if (index == ReceiveDays)
            {
                todayReward = item;
                todayData = data;
                item.receiveTag.SetActive(false);

                bool isNewDay = IsNewDay;
                item.selectTag.SetActive(isNewDay);
                // Only a due claim gives today's cell the red dot and the handler that opens the
                // receive popup.
                if (isNewDay)
                {
                    item.DailyReddot.SetActive(true);
                    EventDelegate.Add(item.clickButton.onClick, ReceiveCallback);
                }
            }
            else if (index > ReceiveDays)
            {
                item.receiveTag.SetActive(false);
                item.selectTag.SetActive(false);
            }
        }
        else
        {
            item.SetValue(data, MonthRecord);
            item.DailyReddot.SetActive(false);
            item.receiveTag.SetActive(false);
            item.selectTag.SetActive(false);
        }
    }

    public void OpenDesc()
    {
        DescPop.gameObject.SetActive(true);
    }

    public void CloseDesc()
    {
        DescPop.gameObject.SetActive(false);
    }

    public void OpenReceivePopup()
    {
        ReceivePopup.gameObject.SetActive(true);
        SetValue();
    }

    public void SetValue()
    {
        // For example, MonthRecord 15 gives 15 % 14 + 1 = 2. todayData is set only while building
        // with network time, so this popup relies on such a build having run.
        int monthId = MonthRecord % 14 + 1;
        if (todayData.ItemKey.Equals("Fragment"))
        {
            ReceivePopupBg.spriteName = "碎片图标";
            GameDataEditor.GDEMonthFragmentData fragment = ItemsDataBase.Instance.GetMonthRewardByMonthId(monthId);
            ReceivePopupAmountLabel.text = todayData.RewardAmount.ToString();
            ReceivePopupIcon.spriteName = fragment.ItemName;
        }
        else
        {
            ReceivePopupIcon.spriteName = todayData.ItemName;
            // "N0" adds group separators, so 10000 shows as 10,000 under an English culture.
            ReceivePopupAmountLabel.text = todayData.RewardAmount.ToString("N0");
            ReceivePopupBg.spriteName = "普通图标";
        }
        // The VIP double hint is hidden every time the popup is filled.
        DoubleGroup.SetActive(false);
    }

    public void CloseReceivePop()
    {
        ReceivePopup.gameObject.SetActive(false);
    }

    public void OnCloseBtnClick()
    {
        UIManager.Instance.ClosePopPage(this);
    }

    void Update()
    {
        if (!isStarted || todayReward == null) return;
        // The checks below run only on every 30th frame, not every frame.
        if (Time.frameCount % 30 == 0)
        {
            // RefreshNewToday can rebuild the whole grid and replace todayReward before the tags
            // below are set.
            RefreshNewToday();
            if (NetworkTime.UtcNow != null)
            {
                bool isNewDay = IsNewDay;
                todayReward.selectTag.gameObject.SetActive(isNewDay);
                todayReward.DailyReddot.SetActive(isNewDay);

                if (IsNewDay)
                {
                    TimeLabel.gameObject.SetActive(false);
                }
                else
                {
                    TimeLabel.gameObject.SetActive(true);
                    // This counts down to the next midnight of the NetworkTime.UtcNow date. At
                    // 21:15:40 the difference is 2 h 44 m 20 s, shown as "02:44" with the seconds
                    // dropped.
                    TimeSpan untilMidnight = NetworkTime.UtcNow.Value.AddDays(1).Date - NetworkTime.UtcNow.Value;
                    TimeLabel.text = untilMidnight.Hours.ToString("00") + ":" + untilMidnight.Minutes.ToString("00");
                }
            }

        }
    }

    void RefreshNewToday()
    {
        if (IsNewToday)
        {
            // Saving TodayTime first makes IsNewToday false until another day passes, so the
            // rebuild happens once per day.
            TodayTime = NetworkTime.UtcNow.Value;
            InitDays();
        }
    }

    public void InitDays()
    {
        // Clearing isStarted forces showDailyItems to rebuild. If a claim is in flight (doing is
        // true), that rebuild is skipped this time.
        isStarted = false;
        showDailyItems();
    }

    public void OnReceive()
    {
        if (!doing)
        {
            if (IsNewDay)
            {
                // doing stays true until NetworkTimeAction finishes, so repeated taps do not start
                // a second claim.
                doing = true;
                NetworkTime.Run(NetworkTimeAction);
            }
        }
    }

    void NetworkTimeAction(DateTime? datetime)
    {
        // When no time comes back, nothing is granted and doing is reset, so the player can tap
        // again.
        if (datetime != null)
        {
            int doubleAmount = 1;
            // A DoubleVIP of 0 or less disables doubling. With DoubleVIP 3, VIP 4 and RewardAmount
            // 50, the player gets 100.
            if (todayData.DoubleVIP > 0 && GameManager.VIP >= todayData.DoubleVIP)
            {
                doubleAmount = 2;
            }
            // The new claim time makes IsNewDay false, so Update drops the today highlight. The
            // higher ReceiveDays moves today's index to the next cell on the next rebuild.
            ReceiveTime = datetime.Value;
            ReceiveDays += 1;
            todayReward.selectTag.SetActive(false);
            todayReward.receiveTag.SetActive(true);
            if (todayData.ItemKey.Equals("Fragment"))
            {
                int monthId = MonthRecord % 14 + 1;
                GameDataEditor.GDEMonthFragmentData fragment = ItemsDataBase.Instance.GetMonthRewardByMonthId(monthId);
                // ItemType picks the inventory: 0 and 1 add gun fragments, 2 armor and 3 allies.
                // Any other value grants nothing.
                if (fragment.ItemType == 0)
                {
                    GunModel dbItem =
                        ItemsDataBase.Instance.GetGunByID(fragment.ItemKey);
                    dbItem.CurrentFragments += todayData.RewardAmount * doubleAmount;
                }
                else if (fragment.ItemType == 1)
                {
                    GunModel dbItem =
                        ItemsDataBase.Instance.GetGunByID(fragment.ItemKey);
                    dbItem.CurrentFragments += todayData.RewardAmount * doubleAmount;
                }
                else if (fragment.ItemType == 3)
                {
                    AllyModel dbItem =
                        ItemsDataBase.Instance.GetAllyByID(fragment.ItemKey);
                    dbItem.CurrentFragments += todayData.RewardAmount * doubleAmount;
                }
                else if (fragment.ItemType == 2)
                {
                    ArmorModel dbItem =
                        ItemsDataBase.Instance.GetArmorByID(fragment.ItemKey);
                    dbItem.CurrentFragments += todayData.RewardAmount * doubleAmount;
                }
            }
            else if (todayData.ItemKey.Equals("Coin"))
                GameManager.PlusOrMinusPlayerCash(todayData.RewardAmount * doubleAmount);
            else if (todayData.ItemKey.Equals("Diamond"))
                GameManager.PlusOrMinusPlayerDiamond(todayData.RewardAmount * doubleAmount);
            else
                ItemsDataBase.Instance.GetItem(todayData.ItemName).ItemsStock += todayData.RewardAmount * doubleAmount;
            // Removing the handler stops today's cell from opening the claim popup again.
            EventDelegate.Remove(todayReward.clickButton.onClick, ReceiveCallback);

            CloseReceivePop();
            // NeedRefreshDailyDot on ReddotManager is raised only after a successful claim.
            ReddotManager.Instance.NeedRefreshDailyDot = true;
        }
        doing = false;
    }
}
