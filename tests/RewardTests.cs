/*
 * Tests for the reward menus: the daily calendar, the seven-day sign-in, the missions page and the
 * lottery. Each test builds its pages with the base class's scene, page, prefab and item helpers
 * and steps frames with FrameDriver. ServerDay sets GameManager.ExtraDayCount so the server date
 * lands on a chosen day of a month, and every page reads its day from that date. Dispose puts the
 * offset back to 0, and each test ends by expecting no exceptions during the frames it stepped.
 */
using System;
using System.Globalization;
using System.Linq;
using Lottery;
using UnityEngine;
using Xunit;

/// <summary>
/// The class lists IDisposable itself, so calls through that interface reach the hiding Dispose
/// below, not only the base one.
/// </summary>
public class RewardTests : RewardMenuTest, IDisposable
{
    /// <summary>Moves the server's date to the day of the month after the current one.</summary>
    static void ServerDay(int day)
    {
        // Waits for the network clock to answer so that NetworkTime.UtcNow has a value before
        // .Value reads it.
        bool answered = false;
        NetworkTime.Run(time => answered = true);
        Assert.True(FrameDriver.StepUntil(() => answered));
        // The server's own date: the open calendar keeps seeing the day set before while the server answers.
        var now = NetworkTime.UtcNow.Value.AddDays(-GameManager.ExtraDayCount);
        // Subtracting the current offset gives the unshifted server date, so repeated calls do not
        // add up. For example, on March 30 the first of April is 2 days ahead, so ServerDay(3)
        // sets 2 + 3 - 1 = 4 and lands on April 3.
        GameManager.ExtraDayCount = (new DateTime(now.Year, now.Month, 1).AddMonths(1) - now.Date).Days + day - 1;
    }

    /// <summary>
    /// Resets the day offset before the base cleanup so later tests see the real date.
    /// </summary>
    public new void Dispose()
    {
        GameManager.ExtraDayCount = 0;
        base.Dispose();
    }

    [Fact]
    public void DailyCalendarPaysOneClaimAServerDayDoubledAtTheRecordsVipLevelWithTheMonthsFragments()
    {
        MenuScene();
        Pools(Prefab<DailyRewardItem>("DayRewardItem"));
        var daily = UI.dailyPopPage = Page<DailyRewardsViewPage>("DailyRewardsViewPage");
        ServerDay(1);
        UI.OpenPopPage(daily);
        daily.showDailyItems();
        Func<int, DailyRewardItem> cell = i => Items<DailyRewardItem>(daily.dailyRewardGrid).ElementAt(i);
        // A cell for each day a month can have.
        Assert.Equal(31, daily.dailyRewardGrid.transform.childCount);
        Assert.True(cell(0).selectTag.activeSelf && cell(0).DailyReddot.activeSelf);
        Assert.False(cell(1).selectTag.activeSelf || cell(1).receiveTag.activeSelf);

        uint cash = GameManager.PlayerCash;
        Claim(daily, 1);
        Assert.Equal("500", daily.ReceivePopupAmountLabel.text);
        Assert.Equal(cash + 500, GameManager.PlayerCash);
        Assert.True(cell(0).receiveTag.activeSelf);
        // A second receive after the claim must pay nothing more, even after 31 frames, and the
        // time label then shows.
        daily.OnReceive();
        FrameDriver.Step(31);
        Assert.Equal(cash + 500, GameManager.PlayerCash);
        Assert.True(daily.TimeLabel.gameObject.activeSelf);

        uint diamonds = GameManager.PlayerDiamond;
        Claim(daily, 2);
        Assert.Equal(diamonds + 5, GameManager.PlayerDiamond);
        // Day 3 is doubled from VIP 1.
        GameManager.VIP = 1;
        int health = ItemsDataBase.Instance.GetItem("Health").ItemsStock;
        Claim(daily, 3);
        Assert.Equal(health + 2, ItemsDataBase.Instance.GetItem("Health").ItemsStock);
        // Day 4 gives fragments of the month's item.
        Claim(daily, 4);
        Assert.Equal("fuqiang02", daily.ReceivePopupIcon.spriteName);
        Assert.Equal(5, ItemsDataBase.Instance.GetGunByID("102").CurrentFragments);
        // Only the first four cells are marked received, in order, and the fifth is still open.
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => cell(i).receiveTag.activeSelf));
        // The calendar goes on past the first week.
        for (int day = 5; day < 8; day++) Claim(daily, day);
        cash = GameManager.PlayerCash;
        Claim(daily, 8);
        Assert.Equal(cash + 500, GameManager.PlayerCash);
        Assert.True(cell(7).receiveTag.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);
    }

    /// <summary>On the server's new day the page marks the day's cell; its click opens the reward, and receive claims it.</summary>
    static void Claim(DailyRewardsViewPage daily, int day)
    {
        // The 31 frames let the open page notice the new day. Cells are zero-based, so day 1 is
        // element 0. Waiting for the popup to close keeps each claim from running into the next.
        ServerDay(day);
        FrameDriver.Step(31);
        Items<DailyRewardItem>(daily.dailyRewardGrid).ElementAt(day - 1).clickButton.SendMessage("OnClick");
        Assert.True(daily.ReceivePopup.activeSelf);
        daily.OnReceive();
        Assert.True(FrameDriver.StepUntil(() => !daily.ReceivePopup.activeSelf));
    }

    [Fact]
    public void SevenDaySignInGivesEachDaysRewardOnce()
    {
        MenuScene();
        var signIn = UI.servenDayPopupPage = Page<SevenDayPopup>("SevenDayPopup", p =>
            p.SignInItemPrefab = Prefab<SignInItemInfo>("SignInItem", s => s.rewardItems = Parts<SignInRewardItem>(s, "Reward", 3)));
        ServerDay(1);
        UI.OpenPopPage(signIn);
        signIn.showSignInItems();
        var rows = Items<SignInItemInfo>(signIn.SevenDayList).ToList();
        // The rows fill over frames, so the test waits until the first row's get button shows. The
        // first row's amounts 5, 500 and 10 match the 5 diamonds, 500 cash and 10 fragments of gun
        // "01" checked below.
        Assert.True(FrameDriver.StepUntil(() => rows[0].GetButton.gameObject.activeSelf));
        Assert.Equal(7, rows.Count);
        Assert.Equal("SignInItem0", rows[0].name);
        Assert.Equal(new[] { "5", "500", "10" }, rows[0].rewardItems.Select(r => r.amountLabel.text));
        Assert.True(rows[1].GettingBtn.gameObject.activeSelf);

        uint cash = GameManager.PlayerCash, diamonds = GameManager.PlayerDiamond;
        int health = ItemsDataBase.Instance.GetItem("Health").ItemsStock;
        signIn.OnReceive();
        Assert.True(FrameDriver.StepUntil(() => rows[0].GotBtn.gameObject.activeSelf));
        // A second receive on the same day must not pay again.
        signIn.OnReceive();
        FrameDriver.Step(10);
        Assert.Equal(cash + 500, GameManager.PlayerCash);
        Assert.Equal(diamonds + 5, GameManager.PlayerDiamond);
        Assert.Equal(10, ItemsDataBase.Instance.GetGunByID("01").CurrentFragments);
        Assert.False(rows[1].GetButton.gameObject.activeSelf);

        // The next server day enables row 2. Claiming it gives 1 health and moves the
        // next-to-claim state to row 3.
        ServerDay(2);
        signIn.showSignInItems();
        Assert.True(FrameDriver.StepUntil(() => rows[1].GetButton.gameObject.activeSelf));
        signIn.OnReceive();
        Assert.True(FrameDriver.StepUntil(() => rows[1].GotBtn.gameObject.activeSelf));
        Assert.Equal(health + 1, ItemsDataBase.Instance.GetItem("Health").ItemsStock);
        Assert.True(rows[2].GettingBtn.gameObject.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void MissionsPageListsDailyAndMainMissionsAndPaysAFinishedOneOnce()
    {
        MenuScene();
        var page = UI.MissionViewPage = Page<MissionViewPage>("MissionViewPage", m =>
            m.MissionItemPrefab = Prefab<MissionItem>("MissionItem", i => i.RewardItems = Parts<MissionRewardItem>(i, "Reward", 4)));
        // One lucky draw finishes that daily mission before the page opens, so its row shows 1/1
        // with a receive button and two of its four reward slots.
        MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.LuckyDraw, 1);
        Open(page);

        var rows = Items<MissionItem>(page.MissionList).ToList();
        Assert.Equal(ItemsDataBase.Instance.DailyMissionInfo.Count, rows.Count);
        Assert.Equal("mission-daily-LuckyDraw-title", rows[0].TitleLabel.text);
        Assert.Equal("1/1", rows[0].ProgressLabel.text);
        Assert.True(rows[0].ReceiveButton.activeSelf);
        Assert.Equal(new[] { false, true, true, false }, rows[0].RewardItems.Select(r => r.RewardGroup.activeSelf));
        Assert.Equal("0/3", rows[1].ProgressLabel.text);
        Assert.False(rows[1].ReceiveButton.activeSelf);

        uint diamonds = GameManager.PlayerDiamond, exp = GameManager.PlayerExp;
        rows[0].OnReceiveClick();
        // The list is read again because claiming moves the claimed row to the end with its
        // received tag. Clicking it again must pay the 5 diamonds and 10 exp only once.
        rows = Items<MissionItem>(page.MissionList).ToList();
        Assert.True(rows.Last().ReceivedTag.activeSelf);
        rows.Last().OnReceiveClick();
        Assert.Equal(diamonds + 5, GameManager.PlayerDiamond);
        Assert.Equal(exp + 10, GameManager.PlayerExp);

        // Main missions show their current stage: reaching level 5 finishes the first Level stage.
        GameManager.PlusPlayerExp((int)GameManager.CalculateExp(5), null);
        page.OnTabClick(1);
        rows = Items<MissionItem>(page.MissionList).ToList();
        Assert.Equal("mission-main-Level-title", rows[0].TitleLabel.text);
        Assert.Equal("5/5", rows[0].ProgressLabel.text);
        uint cash = GameManager.PlayerCash;
        rows[0].OnReceiveClick();
        Assert.Equal(cash + 1000, GameManager.PlayerCash);
        var level = Items<MissionItem>(page.MissionList).Single(row => row.TitleLabel.text == "mission-main-Level-title");
        Assert.Equal("5/10", level.ProgressLabel.text);
        Assert.False(level.ReceiveButton.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void LotteryDrawsWithCashAndDiamondsAndFreeDrawsOnTheirTimersAndGivesWhatItShows()
    {
        GameManager.GuideStepNumber = -2;
        MenuScene();
        var won = UI.LotteryRewardPage = Page<LotteryRewardPage>("LotteryRewardPage", p => p.Items = Parts<LotteryRewardItem>(p, "Tile", 10));
        var lottery = UI.LotteryViewPage = Page<LotteryViewPage>("LotteryViewPage");
        ServerDay(1);
        Open(lottery);
        Assert.Equal("lb-lottery-buy-free", lottery.lbOneSilver.text);
        Assert.Equal("lb-lottery-buy-free", lottery.lbOneGold.text);
        Assert.True(lottery.SilverButtonReddot.activeSelf);

        uint cash = GameManager.PlayerCash;
        lottery.BuyOneSilver();
        // The first silver draw is free, so cash changes only by the coins the tiles show. After
        // 30 frames the button shows its price and a countdown.
        Assert.Equal(1, Shown(won));
        Assert.Equal(cash + Won(won, t => t.lbCoins), GameManager.PlayerCash);
        Assert.True(FrameDriver.StepUntil(() => won.Items[0].psShow.activeSelf));
        FrameDriver.Step(30);
        Assert.Equal("2,000", lottery.lbOneSilver.text);
        Assert.Equal("lb-lottery-free-countdown", lottery.lbSilver.text);

        lottery.BuyTenSilver();
        // Without the cash, the ten-draw opens the not-enough-cash message. With it, the ten-draw
        // costs 18000.
        Assert.Equal("msg-NotEnoughCash", Popup.MessageLabel.text);
        GameManager.PlusOrMinusPlayerCash(20000);
        cash = GameManager.PlayerCash;
        lottery.BuyTenSilver();
        Assert.Equal(10, Shown(won));
        Assert.Equal(cash - 18000 + Won(won, t => t.lbCoins), GameManager.PlayerCash);

        uint diamonds = GameManager.PlayerDiamond;
        lottery.BuyOneGold();
        Assert.Equal(1, Shown(won));
        Assert.Equal(diamonds + Won(won, t => t.lbDiamonds), GameManager.PlayerDiamond);
        GameManager.PlusOrMinusPlayerDiamond(1000);
        diamonds = GameManager.PlayerDiamond;
        lottery.BuyTenGold();
        Assert.Equal(10, Shown(won));
        // The first gold draw is free and the ten-draw costs 900 diamonds. Afterwards the gold red
        // dot is off until the next server day turns it back on.
        Assert.Equal(diamonds - 900 + Won(won, t => t.lbDiamonds), GameManager.PlayerDiamond);
        FrameDriver.Step(30);
        Assert.False(lottery.GoldButtonReddot.activeSelf);

        // The next day both are free again; in the tutorial the gold draw gives its ally.
        ServerDay(2);
        FrameDriver.Step(30);
        Assert.Equal("lb-lottery-free-remain", lottery.lbSilver.text);
        Assert.True(lottery.GoldButtonReddot.activeSelf);
        // At guide step 36 the gold draw must buy Ally_02 and show it on the first tile.
        GameManager.GuideStepNumber = 36;
        lottery.BuyOneGold();
        Assert.True(ItemsDataBase.Instance.GetAllyByID("Ally_02").IsPurchased);
        Assert.Equal("Ally14", won.Items[0].icon.spriteName);
        Assert.Empty(FrameDriver.Exceptions);
    }

    static int Shown(LotteryRewardPage page)
    {
        // The number of tiles active after the last draw, which is the count of prizes it gave.
        return page.Items.Count(tile => tile.gameObject.activeSelf);
    }

    /// <summary>The amounts the shown tiles give on one label.</summary>
    static uint Won(LotteryRewardPage page, Func<LotteryRewardItem, UILabel> label)
    {
        // Drops each label's first character and parses the rest with thousands separators, so
        // text ending in "2,000" counts as 2000. Only active tiles whose given label is also
        // active are summed.
        return (uint)page.Items.Where(tile => tile.gameObject.activeSelf && label(tile).gameObject.activeSelf)
            .Sum(tile => int.Parse(label(tile).text.Substring(1), NumberStyles.AllowThousands));
    }
}
