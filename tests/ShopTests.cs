/*
 * Exercises the shop's purchases, restores, tile order and VIP page, plus the first-purchase and
 * sale-pack popups. It also covers rewards from videos, the offer wall and earned currency, redeem
 * codes, the channel payment plugins and the exit dialog. Shop and Menu build the store and menu
 * objects by hand and wire their children by name. The items field maps each shop tile to a key so
 * a test can click it. In these tests a purchase fails unless BillingClient.PayNextPurchase was
 * called first. Frames are stepped with FrameDriver before balances, popups and labels are
 * checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets._Assets_.Scripts.UI.TweenUI;
using Batch;
using belranex.UI;
using IAP;
using Store;
using TapjoyUnity;
using UnityEngine;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// Shop tiles by key: online tiles use their SKU name, and SMS tiles put "SMS " before it. Shop
    /// clears the map, so each build starts empty.
    /// </summary>
    readonly Dictionary<string, IAPItem> items = new Dictionary<string, IAPItem>();
    /// <summary>
    /// The online-pay grid's component, kept so that tests can call Restore on it.
    /// </summary>
    IAPItemsOnlinePay onlinePay;

    /// <summary>The shop's store part: the handler with its tabs and grids, the online-pay and the SMS-pay entries.</summary>
    IAPHandler Shop()
    {
        items.Clear();
        // Two online tiles, a diamond pack and ad removal, plus one SMS pack are the only tiles
        // the tests below read.
        return SceneObject<IAPHandler>("IAP", h =>
        {
            h.goTab = Child<Transform>(h, "Tab").gameObject;
            h.tglOnlinePay = Child<UIToggle>(h, "OnlinePayToggle");
            h.tglSMSPay = Child<UIToggle>(h, "SMSPayToggle");
            h.viewOnlinePay = Child<UIScrollView>(h, "OnlinePayView");
            h.viewSMSPay = Child<UIScrollView>(h, "SMSPayView");
            h.gridOnlinePay = Child<UIGrid>(h.viewOnlinePay, "Grid");
            h.gridSMSPay = Child<UIGrid>(h.viewSMSPay, "Grid");
            onlinePay = h.gridOnlinePay.gameObject.AddComponent<IAPItemsOnlinePay>();
            onlinePay.iapHandler = h;
            h.gridSMSPay.gameObject.AddComponent<IAPItemsSMSPay>().iapHandler = h;
            Item(h.gridOnlinePay, IAPSKU.CoinsPack2, true);
            Item(h.gridOnlinePay, IAPSKU.RemoveAds, true);
            Item(h.gridSMSPay, IAPSKU.CoinsPack3, false);
        });
    }

    void Item(Component grid, IAPSKU sku, bool online)
    {
        var item = Child<IAPItem>(grid, sku.ToString());
        item.SKU = sku;
        item.UseOnlinePay = online;
        item.TitleLabel = Child<UILabel>(item, "Title");
        item.PriceLabel = Child<UILabel>(item, "Price");
        // For example, CoinsPack2 sold online is stored as "CoinsPack2", and CoinsPack3 sold by
        // SMS as "SMS CoinsPack3".
        items[(online ? "" : "SMS ") + sku] = item;
    }

    /// <summary>
    /// Gives the page the Alpha tween and runs setup to wire its children. The page is then
    /// deactivated, so it starts hidden until the menu opens it.
    /// </summary>
    static T Page<T>(Component parent, string name, Action<T> setup = null) where T : BaseViewPage
    {
        var page = Child<T>(parent, name);
        page.tweenType = UITweenTypeDefine.Alpha;
        if (setup != null) setup(page);
        page.gameObject.SetActive(false);
        return page;
    }

    /// <summary>
    /// The menu scene's parts the shop uses, the main page showing. UIManager's Start checks the app's
    /// signature and quits, so the tests begin behind it: the component stays off and holds the page
    /// stack its Start makes.
    /// </summary>
    static UIManager Menu()
    {
        var ui = SceneObject<UIManager>("UI Root", u =>
        {
            u.enabled = false;
            u.MaskClick = Child<Transform>(u, "MaskClick").gameObject;
            u.Waiting = Child<Transform>(u, "Waiting").gameObject;
            u.TopBarItem = Child<ShopBarItem>(u, "TopBar");
            u.TopBarItem.enabled = false;
            u.TopBarItem.MainItem = Child<Transform>(u.TopBarItem, "Main").gameObject;
            u.TopBarItem.OtherItem = Child<Transform>(u.TopBarItem, "Other").gameObject;
            u.MainPage = Child<MainPage>(u, "MainPage");
            u.MainPage.enabled = false;
            u.MainPage.tweenType = UITweenTypeDefine.Alpha;
            u.MainPage.CanTransPage = true;
            u.CurrentViewPage = u.MainPage;
            u.WarehouseViewPage = Page<WarehouseViewPage>(u, "WarehouseViewPage");
            u.IapViewPage = Page<IAPViewPage>(u, "IAPViewPage", p =>
            {
                p.RedeemGroup = Child<Transform>(p, "RedeemGroup").gameObject;
                p.CodeInput = Child<UIInput>(p.RedeemGroup.transform, "Code");
                p.SyncLabel = Child<UILabel>(p, "SyncLabel");
            });
            u.IapDetailPage = Page<IAPDetailPage>(u, "IAPDetailPage", p =>
            {
                p.LeftArrow = Child<Transform>(p, "Left").gameObject;
                p.RightArrow = Child<Transform>(p, "Right").gameObject;
                p.PreVIPSprite = Child<UISprite>(p, "PreVIP");
                p.NextVIPSprite = Child<UISprite>(p, "NextVIP");
                p.SelectVIPSprite = Child<UISprite>(p, "SelectVIP");
                p.detailLabel = Child<UILabel>(p, "Detail");
                p.PackageUIDOTween = Child<UIDOTweenPosition>(p, "Package");
                p.PackageUIDOTween.To = new Vector3(0, 100, 0);
            });
            u.FirstIAPViewPage = Page<FirstIAPPopup>(u, "FirstIAPPopup", p =>
            {
                p.buttonLabel = Child<UILabel>(p, "ButtonLabel");
                p.clickButton = Child<UIButton>(p, "Button");
            });
        });
        // Start never runs on the disabled UIManager, so the private _pageStack it would create
        // there is set by reflection. The string must match the field's name in UIManager.
        typeof(UIManager).GetField("_pageStack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ui, new Stack<BaseViewPage>());
        return ui;
    }

    static void Open(UIManager ui, BaseViewPage page)
    {
        // StepUntil runs at most 30 frames. The page counts as open only when it is the current
        // page and its CanTransPage is true, and failing that within the limit fails the test.
        Assert.True(FrameDriver.StepUntil(() => page.CanTransPage && ui.CurrentViewPage == page, 30));
    }

    [Fact]
    public void ADiamondPackIsGrantedOnlyWhenTheStoreSaysPaidAndDoubledOnce()
    {
        var popup = PopupScene();
        var missions = SceneObject<MissionController>("Missions");
        Shop();
        // Two frames let the tiles fill in their title and price labels.
        FrameDriver.Step(2);
        var pack = items["CoinsPack2"];
        Assert.Equal("60 Diamonds", pack.TitleLabel.text);
        Assert.Equal("$0.99", pack.PriceLabel.text);
        Assert.False(items["SMS CoinsPack3"].gameObject.activeSelf, "no SIM card, no carrier billing");
        uint diamonds = GameManager.PlayerDiamond;

        // Without PayNextPurchase the purchase fails after one frame. The spinner goes away, the
        // tile stops purchasing, and neither the diamonds nor FirstPayTag change.
        pack.OnClick();
        Assert.True(popup.ActivityIndicator.activeSelf);
        FrameDriver.Step();
        Assert.Equal("msg-purchase-failed", UIPopup.CurrentMessage);
        Assert.False(popup.ActivityIndicator.activeSelf);
        Assert.False(pack.IsPurchasing);
        Assert.Equal(diamonds, GameManager.PlayerDiamond);
        Assert.Equal(0, GameManager.FirstPayTag);
        popup.OnOKClick();

        BillingClient.PayNextPurchase();
        pack.OnClick();
        FrameDriver.Step();
        Assert.Equal("msg-purchase-succeed", UIPopup.CurrentMessage);
        // The first paid pack adds 120, twice its 60 diamonds, and sets FirstPayTag to 1;
        // IAPDouble then reads false.
        Assert.Equal(diamonds + 120, GameManager.PlayerDiamond);
        Assert.False(GameManager.IAPDouble);
        Assert.Equal(1, GameManager.FirstPayTag);

        BillingClient.PayNextPurchase();
        // The second click lands while the first purchase is still running and adds nothing. One
        // paid purchase of 60 moves the gain from 120 to 180.
        pack.OnClick();
        pack.OnClick();
        FrameDriver.Step(2);
        Assert.Equal(diamonds + 180, GameManager.PlayerDiamond);
        Assert.Equal(120, missions.MainMissionStageMap["Stage_Iap"].Value);
    }

    [Fact]
    public void RemoveAdsHidesItsEntryAndOnlyAPaidPurchaseIsRestored()
    {
        var popup = PopupScene();
        Shop();
        FrameDriver.Step(2);
        // A restore with nothing bought fails and leaves ads on.
        onlinePay.Restore();
        FrameDriver.Step();
        Assert.Equal("msg-restore-failed", UIPopup.CurrentMessage);
        Assert.False(GameManager.RemoveAds);

        BillingClient.PayNextPurchase();
        items["RemoveAds"].OnClick();
        FrameDriver.Step();
        Assert.True(GameManager.RemoveAds);
        // A paid RemoveAds purchase turns ads off and hides its own tile.
        Assert.False(items["RemoveAds"].gameObject.activeSelf);

        // The player clears the game's data; the store still knows the purchase.
        PlayerPrefs.DeleteAll();
        Relaunch();
        PopupScene();
        Shop();
        FrameDriver.Step(2);
        // After the data is cleared, the flag is off again and the tile shows until Restore runs.
        Assert.False(GameManager.RemoveAds);
        Assert.True(items["RemoveAds"].gameObject.activeSelf);
        uint diamonds = GameManager.PlayerDiamond;
        onlinePay.Restore();
        FrameDriver.Step();
        Assert.Equal("msg-restore-succeed", UIPopup.CurrentMessage);
        Assert.True(GameManager.RemoveAds);
        Assert.False(items["RemoveAds"].gameObject.activeSelf);
        // Restore turns ads off and hides the tile again, but adds no diamonds.
        Assert.Equal(diamonds, GameManager.PlayerDiamond);
    }

    [Fact]
    public void ShopTilesSortFreeOffersFirstThenPacksByTheListAndOnlineBeforeSMS()
    {
        Shop();
        var grid = items["CoinsPack2"].transform.parent;
        var free = SceneObject<FreeItems>("FreeItems", f =>
        {
            // The template sits in the shop's grid. FreeItems makes one tile from it for each free
            // offer, named Batch, Tapjoy and Video, and hides the template.
            f.freeItemTemplate = Child<FreeItem>(grid, "Template");
            f.freeItems = new List<FreeItem>();
        });
        Assert.Equal(new[] { "Batch", "Tapjoy", "Video" }, free.freeItems.ConvertAll(item => item.name));
        Assert.False(free.freeItemTemplate.gameObject.activeSelf);
        var video = free.freeItems[2];
        Assert.Equal(FreeItemType.Video, video.FreeType);
        // A negative IAPHandler.Sort result puts its first argument first, so free tiles sort
        // before packs and Batch sorts before Video. RemoveAds sorts before CoinsPack2.
        Assert.True(IAPHandler.Sort(video.transform, items["CoinsPack2"].transform) < 0);
        Assert.True(IAPHandler.Sort(free.freeItems[0].transform, video.transform) < 0);
        Assert.True(IAPHandler.Sort(items["RemoveAds"].transform, items["CoinsPack2"].transform) < 0);
        var sms = items["SMS CoinsPack3"];
        // Giving the SMS tile the same SKU leaves the pay channel as the only difference, so the
        // online tile must come first.
        sms.SKU = IAPSKU.CoinsPack2;
        Assert.True(IAPHandler.Sort(items["CoinsPack2"].transform, sms.transform) < 0);
    }

    [Fact]
    public void VipPageStepsThroughTheTiersAndBackToTheShop()
    {
        // -1 is the FirstPayTag value the first-purchase test ends with once the bonus has been
        // claimed.
        GameManager.FirstPayTag = -1;
        var ui = Menu();
        var shop = ui.IapViewPage;
        var vip = (IAPDetailPage)ui.IapDetailPage;
        ui.TopBarItem.OnBtnShopClick();
        Open(ui, shop);
        // No account is stored, so the shop's sync label asks for a login.
        Assert.Equal("btn-sync-login", shop.SyncLabel.text);

        shop.OnSpecialRightClick();
        Open(ui, vip);
        Assert.False(vip.LeftArrow.activeSelf);
        Assert.True(vip.RightArrow.activeSelf);
        // The VIP page opens on the lowest tier: there is no left arrow, and the next tier's
        // sprite is "1".
        Assert.Equal("1", vip.NextVIPSprite.spriteName);
        Assert.StartsWith("累计充值0元", vip.detailLabel.text);

        // Nine right clicks reach tier 9, the last one. The right arrow hides, and the amount in
        // the detail text goes from 0 to 90.
        for (int i = 0; i < 9; i++) vip.OnRightClick();
        Assert.False(vip.RightArrow.activeSelf);
        Assert.Equal("9", vip.SelectVIPSprite.spriteName);
        Assert.StartsWith("累计充值90元", vip.detailLabel.text);
        vip.OnLeftClick();
        Assert.True(vip.LeftArrow.activeSelf && vip.RightArrow.activeSelf);
        // One left click brings both arrows back, with tier 8 as the previous sprite.
        Assert.Equal("8", vip.PreVIPSprite.spriteName);
        // Thirty frames let the package tween reach its To position of (0, 100, 0).
        FrameDriver.Step(30);
        Assert.Equal(vip.PackageUIDOTween.To, vip.PackageUIDOTween.transform.localPosition);

        vip.OnShopClick();
        Open(ui, shop);
        // Leaving for the shop closes the VIP page.
        Assert.False(vip.gameObject.activeSelf);
    }

    [Fact]
    public void FirstPurchasePopupLeadsToTheShopThenGivesItsBonusOnce()
    {
        var popup = PopupScene();
        SceneObject<MissionController>("Missions");
        var ui = Menu();
        var first = ui.FirstIAPViewPage;
        ui.MainPage.OnFirstIapClick();
        FrameDriver.Step();
        // Before any purchase, the popup's button reads lb-purchase and is shown.
        Assert.Equal("lb-purchase", first.buttonLabel.text);
        Assert.True(first.clickButton.gameObject.activeSelf);

        first.OnBtnShopClick();
        Open(ui, ui.IapViewPage);
        Assert.False(first.gameObject.activeSelf);
        // Leaving for the shop hides the popup and clears FirstIAPPopupToIAPViewPage.
        Assert.False(FirstIAPPopup.FirstIAPPopupToIAPViewPage);

        // Shown again, the shop offers the bonus without its button.
        ui.IapViewPage.OnSpecialRightClick();
        // Going to the detail page and coming back through BackPage is the route that brings the
        // shop up again.
        Open(ui, ui.IapDetailPage);
        ui.BackPage();
        Open(ui, ui.IapViewPage);
        Assert.True(first.gameObject.activeSelf);
        Assert.False(first.clickButton.gameObject.activeSelf);
        first.OnBtnCloseClick();

        BillingClient.PayNextPurchase();
        // Purchase returns true once it has started. One frame later the paid purchase counts as
        // the first one, and SetView switches the button to lb-daily-receive.
        Assert.True(IAPInitialize.Purchase(IAPSKU.CoinsPack2, (sku, paid, code, error) => { }));
        FrameDriver.Step();
        first.SetView();
        Assert.Equal("lb-daily-receive", first.buttonLabel.text);
        uint cash = GameManager.PlayerCash;
        var gun = ItemsDataBase.Instance.GetGunByID("32");
        int rpg = ItemsDataBase.Instance.GetItem("RPG").ItemsStock;
        first.OnBtnShopClick();
        // Two clicks pay the bonus only once: 10000 cash, gun 32 bought outright with no
        // fragments, and 2 RPGs. The label then reads lb-daily-received and FirstPayTag becomes
        // -1.
        first.OnBtnShopClick();
        Assert.Equal(cash + 10000, GameManager.PlayerCash);
        Assert.True(gun.IsPurchased);
        Assert.Equal(0, gun.CurrentFragments);
        Assert.Equal(rpg + 2, ItemsDataBase.Instance.GetItem("RPG").ItemsStock);
        Assert.Equal("lb-daily-received", first.buttonLabel.text);
        Assert.Equal(-1, GameManager.FirstPayTag);
    }

    [Fact]
    public void SalePackPopupCountsDownAndGrantsItsPackWhenPaid()
    {
        var popup = PopupScene();
        SceneObject<MissionController>("Missions");
        var bag = SceneObject<UIGiftbag>("Giftbag", g =>
        {
            g.gameObject.AddComponent<UIPanel>();
            g.Model1 = Child<Transform>(g, "Model1").gameObject;
            g.Model2 = Child<Transform>(g, "Model2").gameObject;
            g.Model3 = Child<Transform>(g, "Model3").gameObject;
            g.ItemList1 = Child<Transform>(g, "ItemList1").gameObject;
            g.ItemList2 = Child<Transform>(g, "ItemList2").gameObject;
            g.ItemList3 = Child<Transform>(g, "ItemList3").gameObject;
            g.TitleLabel = Child<UILabel>(g, "Title");
            g.TimeLabel = Child<UILabel>(g, "Time");
            g.OldPrice = Child<UILabel>(g, "OldPrice");
            g.NewPrice = Child<UILabel>(g, "NewPrice");
            g.GiftbagList = Child<GiftbagList>(g, "List");
            g.GiftbagList.Labels = new[] { Child<UILabel>(g, "Cash"), Child<UILabel>(g, "Diamonds") };
        });
        popup.Giftbag = bag;
        // GiftType 2 selects the second model and item list, and the title key ends in type2.
        // GiftTime is set to one hour ago, in UTC ticks.
        GameManager.GiftType = 2;
        GameManager.GiftTime = DateTime.UtcNow.Ticks - 3600 * TimeSpan.TicksPerSecond;
        SceneObject<ShopBarItem>("TopBar", s => s.enabled = false).OnBtnGiftbagClick();
        FrameDriver.Step(30);
        Assert.Equal("giftbag-title-type2", bag.TitleLabel.text);
        Assert.Equal("$19.99", bag.OldPrice.text);
        Assert.Equal("$7.99", bag.NewPrice.text);
        // The countdown runs from 48 hours, so one hour gone leaves 47:00:00. If a few seconds
        // pass during the thirty frames, it shows 46:59:5x instead.
        Assert.Matches("^4(7:00:00|6:59:5\\d)$", bag.TimeLabel.text);
        Assert.True(bag.Model2.activeSelf && bag.ItemList2.activeSelf);
        Assert.False(bag.Model1.activeSelf);

        uint cash = GameManager.PlayerCash;
        // The buy click shows msg-purchasing. Unpaid, the purchase fails within thirty frames, the
        // sale popup stays up and cash is unchanged.
        bag.OnBtnBuyClick();
        Assert.Equal("msg-purchasing", popup.ActivityLabel.text);
        FrameDriver.Step(30);
        Assert.Equal("msg-purchase-failed", UIPopup.CurrentMessage);
        Assert.True(UIPopup.IsGiftbagShowing);
        Assert.Equal(cash, GameManager.PlayerCash);

        var owned = ItemsDataBase.Instance.GetGunByPName("fuqiang02");
        // The pack's fuqiang02 gun is marked as owned beforehand, so the paid pack turns it into 5
        // fragments.
        owned.IsPurchased = true;
        uint diamonds = GameManager.PlayerDiamond;
        BillingClient.PayNextPurchase();
        bag.OnBtnBuyClick();
        FrameDriver.Step(30);
        Assert.Equal("msg-purchase-succeed", UIPopup.CurrentMessage);
        Assert.False(bag.gameObject.activeSelf);
        // The paid pack gives 28000 cash, 200 diamonds and the zhuqiang09 gun. It also closes the
        // popup and resets GiftTime to 0.
        Assert.Equal(cash + 28000, GameManager.PlayerCash);
        Assert.Equal(diamonds + 200, GameManager.PlayerDiamond);
        Assert.True(ItemsDataBase.Instance.GetGunByPName("zhuqiang09").IsPurchased);
        Assert.Equal(5, owned.CurrentFragments);
        Assert.Equal(0, GameManager.GiftTime);
    }

    /// <summary>Tapjoy's manager as the start scene holds it.</summary>
    static TapjoyManager Tapjoy()
    {
        return SceneObject<TapjoyManager>("TapjoyManager");
    }

    [Fact]
    public void FreeRewardsPayVideosOfferWallAndEarnedCurrency()
    {
        var popup = PopupScene();
        SceneObject<MissionController>("Missions");
        var drop = SceneObject<UIDropDown>("DropDown", d =>
        {
            d.Notice = Child<Transform>(d, "Notice").gameObject;
            d.MessageLabel = Child<UILabel>(d, "Message");
        });
        var box = SceneObject<UITreasureBox>("TreasureBox", b =>
        {
            b.Box = Child<Transform>(b, "Box").gameObject;
            b.Cash = 300;
            b.Diamonds = 5;
        });
        // The 40 units of currency are added before the manager starts. Its balance check pays
        // them once, as 40 cash with an lb-coins popup.
        TapjoyUnity.Tapjoy.AddCurrency(40);
        Tapjoy();
        uint cash = GameManager.PlayerCash;
        // A second balance check before the first is spent: its spend fails and pays nothing.
        Wait(() => TapjoyUnity.Tapjoy.IsConnected);
        TapjoyUnity.Tapjoy.GetCurrencyBalance();
        FrameDriver.Step(3);
        Assert.Equal(cash + 40, GameManager.PlayerCash);
        Assert.Equal("lb-coins", UIPopup.CurrentMessage);
        popup.OnOKClick();

        var video = SceneObject<VideoButton>("VideoButton");
        video.OnShowVideo();
        // With no video content loaded, the button answers with msg-Video-Not-Loaded.
        Assert.Equal("msg-Video-Not-Loaded", UIPopup.CurrentMessage);
        popup.OnOKClick();
        TJPlacement.AddContent("VideoBtn", true, 0);
        TJPlacement.AddContent("VideoBtn", true, 0, true);
        TJPlacement.AddContent("VideoBtn", true, 0);
        FrameDriver.Step();
        video.OnShowVideo();
        FrameDriver.Step(2);
        // A watched video drops the lb-RewardComming notice and shows the box. Opening the box
        // pays its 300 cash and 5 diamonds, so cash is 340 over the start with the earlier 40.
        Assert.Equal("lb-RewardComming", drop.MessageLabel.text);
        Assert.True(box.Box.activeSelf);
        uint diamonds = GameManager.PlayerDiamond;
        box.OnOpenClick();
        Assert.Equal(cash + 340, GameManager.PlayerCash);
        Assert.Equal(diamonds + 5, GameManager.PlayerDiamond);
        popup.OnOKClick();
        // A video closed before its end opens no box.
        video.OnShowVideo();
        FrameDriver.Step(2);
        Assert.False(box.Box.activeSelf);

        // An offer wall with no content stops the spinner.
        PluginController.Instance.VideoAdsManager.ShowOfferWall();
        FrameDriver.Step();
        Assert.False(popup.ActivityIndicator.activeSelf);
        // Offer-wall content worth 50 keeps the spinner up until it pays, taking cash to 390 over
        // the start, which is 340 plus 50.
        TJPlacement.AddContent("Click_StoreTask", false, 50);
        PluginController.Instance.VideoAdsManager.ShowOfferWall();
        Assert.True(popup.ActivityIndicator.activeSelf);
        FrameDriver.Step(4);
        Assert.False(popup.ActivityIndicator.activeSelf);
        Assert.Equal(cash + 390, GameManager.PlayerCash);
        popup.OnOKClick();

        // The level's reward once more, after a victory's video.
        PluginController.extraCoins = 100;
        PluginController.extraDiamonds = 2;
        Assert.True(PluginController.Instance.ShowRewardVideo((int)PluginController.VideoType.AngelShop));
        FrameDriver.Step(2);
        Assert.Equal("msg-DoubleReward\nlb-coins\nlb-diamonds", UIPopup.CurrentMessage);
        Assert.Equal(cash + 490, GameManager.PlayerCash);
        Assert.Equal(diamonds + 7, GameManager.PlayerDiamond);

        popup.OnOKClick();
        SceneObject<MoreGamesButton>("MoreGames").OnShowMoreGames();
        FrameDriver.Step();
        // The more-games button leaves no popup behind.
        Assert.Null(UIPopup.CurrentMessage);
    }

    static IAPViewPage RedeemPage()
    {
        // A BatchManager is made before the page, and the redeem codes are checked through it.
        SceneObject<BatchManager>("BatchManager");
        return SceneObject<IAPViewPage>("IAPViewPage", p =>
        {
            p.RedeemGroup = Child<Transform>(p, "RedeemGroup").gameObject;
            p.CodeInput = Child<UIInput>(p.RedeemGroup.transform, "Code");
        });
    }

    static void Redeem(IAPViewPage page, string code)
    {
        // Opens the redeem group, types the code, submits it and steps one frame for the answer.
        page.OnRedeemCodeClick();
        page.CodeInput.value = code;
        page.DoRedeemCode();
        FrameDriver.Step();
    }

    static Offer Gift()
    {
        // One REMOVEADS feature and two resources. The tests see GEMS paid as diamonds and COINS
        // as cash.
        var offer = new Offer { Reference = "AppGratis_Launch" };
        offer.Features.Add(new Feature { Reference = "REMOVEADS" });
        offer.Resources.Add(new Resource { Reference = "GEMS", Quantity = 100 });
        offer.Resources.Add(new Resource { Reference = "COINS", Quantity = 500 });
        return offer;
    }

    [Fact]
    public void RedeemCodesAreCheckedByBatchAndPayTheirOfferOnce()
    {
        var popup = PopupScene();
        var page = RedeemPage();
        FrameDriver.Step();
        page.OnRedeemCodeClick();
        Assert.True(page.RedeemGroup.activeSelf);
        // An empty code is refused at once, with no processing spinner.
        page.DoRedeemCode();
        Assert.Equal("msg-emptycode", UIPopup.CurrentMessage);
        popup.OnOKClick();

        page.CodeInput.value = "NOPE";
        page.DoRedeemCode();
        // A code that is looked up shows msg-processing. After one frame the spinner and the
        // redeem group close, and the answer NotFound is shown.
        Assert.Equal("msg-processing", popup.ActivityLabel.text);
        FrameDriver.Step();
        Assert.False(popup.ActivityIndicator.activeSelf);
        Assert.False(page.RedeemGroup.activeSelf);
        Assert.Equal("NotFound", UIPopup.CurrentMessage);
        popup.OnOKClick();

        UnlockModule.AddCode("GIFT-2024", Gift());
        uint cash = GameManager.PlayerCash, diamonds = GameManager.PlayerDiamond;
        Redeem(page, "GIFT-2024");
        Redeem(page, "GIFT-2024");
        // The second redemption's AlreadyConsumed sits on top. Dismissing it shows the first
        // redemption's congratulations underneath.
        Assert.Equal("AlreadyConsumed", UIPopup.CurrentMessage);
        popup.OnOKClick();
        // Replace drops carriage returns so the check does not depend on line endings.
        Assert.Equal("title-congrats\n\nmsg-UnlockSuccess\nmsg-ThankAppGratis\n", UIPopup.CurrentMessage.Replace("\r", ""));
        Assert.True(GameManager.RemoveAds);
        Assert.Equal(cash + 500, GameManager.PlayerCash);
        // The offer paid once: 500 cash and 100 diamonds, with ads turned off.
        Assert.Equal(diamonds + 100, GameManager.PlayerDiamond);
    }

    [Fact]
    public void BatchRestoresRedeemedFeaturesOnlyOnTheFirstStart()
    {
        UnlockModule.AddCode("NOADS", Gift());
        uint diamonds = GameManager.PlayerDiamond;
        Redeem(RedeemPage(), "NOADS");
        // Redeeming sets TBAAutoRestore to 1 and turns ads off.
        Assert.Equal(1, PlayerPrefs.GetInt("TBAAutoRestore"));
        Assert.True(GameManager.RemoveAds);

        // The player clears the game's data: the next start restores the ad-free feature, not the diamonds.
        PlayerPrefs.DeleteAll();
        Relaunch();
        SceneObject<BatchManager>("BatchManager");
        FrameDriver.Step();
        Assert.True(GameManager.RemoveAds);
        Assert.Equal(1, PlayerPrefs.GetInt("TBAAutoRestore"));
        Assert.Equal(diamonds, GameManager.PlayerDiamond);

        // This time the data is kept, so TBAAutoRestore is still 1. The start restores nothing,
        // and RemoveAds stays off.
        GameManager.RemoveAds = false;
        Relaunch();
        SceneObject<BatchManager>("BatchManager");
        FrameDriver.Step();
        Assert.False(GameManager.RemoveAds);
    }

    [Fact]
    public void ChannelPaymentsOnlyLogAndTheExitDialogQuitsOnOne()
    {
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured so the plugins' log lines can be read. The finally block puts
        // it back, so a throwing call cannot leave it redirected for later tests.
        Console.SetOut(log);
        bool answered = false;
        try
        {
            com.belranex.mi.PayPlugin.Pay("pack", c => answered = true, (c, e, m) => answered = true, c => answered = true);
            com.belranex.uc.PayPlugin.Pay("pack", "6", "Pack", "Game", c => answered = true, (c, e, m) => answered = true, c => answered = true);
            com.belranex.wo.PayPlugin.Pay("pack", c => answered = true, (c, e, m) => answered = true, c => answered = true);
            FrameDriver.Step();
        }
        finally
        {
            Console.SetOut(console);
        }
        // None of the success, failure or cancel callbacks runs, and each plugin only logs that it
        // belongs to another channel.
        Assert.False(answered);
        Assert.Contains("[Mi] PayPlugin.Pay() is only valid for Mi", log.ToString());
        Assert.Contains("[UC] PayPlugin.Pay() is only valid for UC", log.ToString());
        Assert.Contains("[WOSMSPayOffline] PayPlugin.Pay() is only valid for ChinaUnicom", log.ToString());

        com.belranex.gc.Tools.Exit();
        var exit = GameObject.Find("CMGC_Exit");
        // After Tools.Exit an object named CMGC_Exit is found. Its answer "0" leaves the game
        // running, and "1" requests a quit.
        exit.SendMessage("GameExitCallback", "0");
        Assert.False(FrameDriver.QuitRequested);
        exit.SendMessage("GameExitCallback", "1");
        Assert.True(FrameDriver.QuitRequested);
    }
}
