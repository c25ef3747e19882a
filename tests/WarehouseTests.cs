/*
 * Exercises the warehouse menu's model view on the gun, armour, ally and item tabs through the
 * UIModelState singleton. The tests check labels, buttons, prices and red dots, and how upgrades,
 * purchases and equipping change the item database and the player's cash and diamonds. Each test
 * opens one tab with Warehouse, then acts through the view's button methods and answers popups
 * through Popup. Settle is called after anything that slides or animates. Most tests end by
 * asserting that no exception was recorded during the frames they drove.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WarehouseTests : MenuTest
{
    /// <summary>
    /// The view is read through the singleton on every use instead of being cached.
    /// </summary>
    static UIModelState View { get { return UIModelState.Instance; } }

    /// <summary>
    /// True when the first active entry of View.Buttons has the given index; IndexOf returns -1
    /// when none is active, so Shown(-1) means no button shows. With only the second button active,
    /// Shown(1) is true.
    /// </summary>
    static bool Shown(int button)
    {
        return View.Buttons.Select(b => b.gameObject.activeSelf).ToList().IndexOf(true) == button;
    }

    [Fact]
    public void GunTabUpgradesEachStatWithCashAndAdvancesWithFragments()
    {
        GameManager.PlusOrMinusPlayerCash(10000);
        Warehouse(ItemTypes.PrimaryWeapon);
        var gun = ItemsDataBase.Instance.GetGunByID("01");

        Assert.Equal("zhuqiang01", View.lblName.text);
        // The starting gun is already equipped, so no buy or equip button shows.
        Assert.True(Shown(-1), "an equipped gun shows no buy or equip button");
        Assert.Equal("LV:1", View.FirstDetail.LevelLbl.text);
        Assert.Equal(gun.CurrentDamageUpgradePrice.ToString("N0"), View.FirstDetail.UpgradePriceLbl.text);

        // Cash and the four level-1 prices are read before upgrading, so the drop must equal their
        // sum; afterwards the price labels show the level-2 price.
        uint cash = GameManager.PlayerCash;
        int prices = gun.CurrentDamageUpgradePrice + gun.CurrentReloadDurationUpgradePrice + gun.CurrentCriticalRatingUpgradePrice + gun.CurrentSpreadUpgradePrice;
        View.FirstCompoUpgrade();
        View.SecondCompoUpgrade();
        View.ThirdCompoUpgrade();
        View.FourthCompoUpgrade();
        Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { gun.CurrentDamageLevel, gun.CurrentReloadDurationLevel, gun.CurrentCriticalRatingLevel, gun.CurrentSpreadLevel });
        Assert.Equal(cash - prices, GameManager.PlayerCash);
        Assert.Equal("LV:2", View.FourthDetail.LevelLbl.text);
        // The value label formats the truncated damage with "N", while price labels use "N0".
        Assert.Equal(((int)gun.CurrentDamage).ToString("N"), View.FirstDetail.ValueLbl.text);
        Assert.Equal(gun.CurrentDamageUpgradePrice.ToString("N0"), View.FirstDetail.UpgradePriceLbl.text);
        Assert.True(View.FirstDetail.Effect.activeSelf);

        // At the maximum level the next upgrade only shows the highest-level message.
        gun.CurrentSpreadLevel = gun.MaxUpgradeLevel;
        View.FourthCompoUpgrade();
        Assert.Equal("msg-highestLevel", Popup.MessageLabel.text);
        Popup.OnOKClick();

        // Too few fragments gives a message; after the count is set to 12 the page must be
        // refreshed before the fragment red dot appears.
        View.SpecialCompoUpgrade();
        Assert.Equal("msg-notEnoughFragment", Popup.MessageLabel.text);
        Popup.OnOKClick();
        gun.CurrentFragments = 12;
        Ui.WarehouseViewPage.RefreshModelView();
        Assert.True(View.FragmentReddot.activeSelf);
        View.SpecialCompoUpgrade();
        // The advance lifts the gun to level 2, the label reads "2/20", and two of the five stars
        // show at full alpha.
        Assert.Equal(2, gun.CurrentAdvancedLevel);
        Assert.Equal("2/20", View.FragmentsLbl.text);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, View.AdvancedStars.Select(s => s.alpha));

        View.ShowFragmentView();
        var fragments = (FragmentViewPage)Ui.FragmentViewPage;
        Assert.True(fragments.gameObject.activeSelf);
        Assert.Equal("(2/20)", fragments.CountLabel.text);
        Assert.Equal(gun.NextAdvanceLevelDPS.ToString("N0"), fragments.DetailCompos[0].UpgradeValueLbl.text);
        fragments.OnBtnCloseClick();
        // Settle lets the close finish before the page is checked as inactive.
        Settle();
        Assert.False(fragments.gameObject.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void GunTabBrowsesTheGunsAndBuysALockedOneWithDiamonds()
    {
        // Starting from 90 diamonds, the locked gun leaves 70, so it costs 20 diamonds here.
        GameManager.PlusOrMinusPlayerDiamond(90);
        Warehouse(ItemTypes.PrimaryWeapon);
        var gun = ItemsDataBase.Instance.GetGunByID("01");

        // Two Next calls from gun 01 land on gun 04, and the model controller holds only that one
        // model.
        View.Next();
        View.Next();
        Settle();
        var locked = ItemsDataBase.Instance.GetGunByID("04");
        Assert.Equal("zhuqiang04", View.lblName.text);
        Assert.Equal(1, View.modelController.transform.childCount);
        Assert.True(Shown(0));
        Assert.Equal("3,000", View.cashPrice.text);
        Assert.Equal(1f, View.lblUnlockLevel.parent.alpha);

        // Despite the 3,000 cash price, PurchaseWithCoins on this gun asks to unlock with
        // diamonds; OK buys it, lights the dropdown notice and offers to equip.
        View.PurchaseWithCoins();
        Assert.Equal("msg-UnlockWithDiamond", Popup.MessageLabel.text);
        Popup.OnOKClick();
        Assert.True(locked.IsPurchased);
        Assert.Equal(70u, GameManager.PlayerDiamond);
        Assert.True(DropDown.Notice.activeSelf);
        Assert.Equal("msg-EquipNow", Popup.MessageLabel.text);
        Popup.OnOKClick();
        Assert.Same(locked, ItemsDataBase.Instance.GetEquipedGuns()[0]);
        Assert.False(gun.IsEquiped);
        Assert.True(Shown(-1));

        // Releasing a touch with an 80-pixel rightward drag swipes the models; gun 01 is then
        // owned but unequipped, so button 1 shows.
        UICamera.currentTouch = new UICamera.MouseOrTouch { totalDelta = new Vector2(80f, 0f) };
        View.modelController.SendMessage("OnPress", false);
        Settle();
        Assert.Equal("zhuqiang01", View.lblName.text);
        Assert.True(Shown(1));

        var grid = View.modelsSlider.Grid.transform;
        // Centring the slider on the fourth grid child selects the fourth showcased gun, and the
        // right arrow stays visible.
        View.modelsSlider.Slider.centerOnChild.CenterOn(grid.GetChild(3));
        Settle();
        Assert.Equal(ItemsDataBase.Instance.GetAllGunsByTypeAndShowcase(ItemTypes.PrimaryWeapon)[3].PName, View.lblName.text);
        Assert.Equal(1f, View.arrowRight.alpha);

        // The tab is changed while the last gun still slides out.
        View.Previous();
        // The tab is clicked before Settle, yet only one model may remain and the first secondary
        // gun shows with its left arrow hidden.
        Ui.WarehouseViewPage.uiToggles[1].SendMessage("OnClick");
        Settle();
        Assert.Equal(1, View.modelController.transform.childCount);
        Assert.Equal(ItemTypes.SecondaryWeapon, Ui.WarehouseViewPage.Tab);
        Assert.Equal("fuqiang01", View.lblName.text);
        Assert.Equal(0f, View.arrowLeft.alpha);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void TabsSliderAndStatsShowRedDotsForOwnedStatsLeftAtLevelOne()
    {
        // After the experience gain the tabs show 4 primary, 2 armour and 3 ally red dots, and the
        // first slider badge repeats the primary 4.
        GameManager.PlusPlayerExp(100, null);
        Warehouse(ItemTypes.PrimaryWeapon);
        var page = Ui.WarehouseViewPage;

        Assert.True(page.PrimaryReddot.activeSelf);
        Assert.Equal("4", page.PrimaryReddotLabel.text);
        Assert.Equal("2", page.ArmorReddotLabel.text);
        Assert.Equal("3", page.AllyReddotLabel.text);
        var badge = View.modelsSlider.Grid.transform.GetChild(0).GetComponent<SliderItem>();
        Assert.True(badge.Reddot.activeSelf);
        Assert.Equal("4", badge.ReddotLabel.text);
        Assert.True(View.FirstDetail.Reddot.activeSelf);

        // Upgrading the first stat clears its dot and the second stat's dot still shows; the
        // second gun in the slider has none.
        View.FirstCompoUpgrade();
        Assert.False(View.FirstDetail.Reddot.activeSelf);
        Assert.True(View.SecondDetail.Reddot.activeSelf);
        Assert.False(View.modelsSlider.Grid.transform.GetChild(1).GetComponent<SliderItem>().Reddot.activeSelf);

        // An items slider moved by Show reports a drag back to the index it had before.
        var items = SceneObject<ItemsSlider>("ItemsSlider", s => { Widgets(Widgets(s).slider); s.bgWidget.gameObject.AddComponent<BoxCollider>(); });
        var shown = new List<int>();
        items.ShowItems = shown.Add;
        // A slider value of 0.5 over five items reports index 2, whether Show started it at 0 or
        // at 4.
        items.Show(0, 5);
        items.slider.value = 0.5f;
        items.Show(4, 5);
        items.slider.value = 0.5f;
        Assert.Equal(new[] { 2, 2 }, shown);
    }

    [Fact]
    public void ArmorTabUpgradesItsStatsAndEquipsABoughtArmorLater()
    {
        // Starting from 150 diamonds, buying Armor_02 leaves 80, a price of 70.
        GameManager.PlusOrMinusPlayerDiamond(150);
        Warehouse(ItemTypes.Armor);
        var armor = ItemsDataBase.Instance.GetArmorByID("Armor_01");

        Assert.Equal("Armor01", View.lblName.text);
        // Armour hides the first stat row, and the third compo's third detail is the ThirdDetail
        // that shows the skill description key.
        Assert.False(View.FirstDetail.gameObject.activeSelf);
        Assert.Same(View.Compos[2].CompoDetail[2], View.ThirdDetail);
        Assert.Equal("armor-skill-Armor01", View.ThirdDetail.DescriptionLbl.text);

        View.SecondCompoUpgrade();
        View.ThirdCompoUpgrade();
        Assert.Equal(2, armor.CurrentPlayerHPLevel);
        Assert.Equal(2, armor.CurrentSkillLevel);
        Assert.Equal("LV:2", View.ThirdDetail.LevelLbl.text);
        // The skill is a fraction, shown in percent.
        Assert.Equal(new[] { "6.00 %", "+1.00 % " }, new[] { View.ThirdDetail.ValueLbl.text, View.ThirdDetail.UpgradeValueLbl.text });

        View.Next();
        Settle();
        var bought = ItemsDataBase.Instance.GetArmorByID("Armor_02");
        View.PurchaseWithDiamonds();
        Assert.True(bought.IsPurchased);
        Assert.Equal(80u, GameManager.PlayerDiamond);
        Assert.Equal("msg-EquipNow", Popup.MessageLabel.text);
        // Cancelling the equip offer keeps the old armour equipped and leaves the equip button
        // showing until Equip is called.
        Popup.OnCancelClick();
        Assert.True(Shown(1));
        Assert.Same(armor, ItemsDataBase.Instance.GetEquipedArmor());

        View.Equip();
        Assert.Same(bought, ItemsDataBase.Instance.GetEquipedArmor());
        Assert.False(armor.IsEquiped);
        Assert.True(Shown(-1));

        // The arrows stop at the last armour the slider lists.
        View.Next();
        Settle();
        View.Next();
        Settle();
        Assert.Equal("Armor03", View.lblName.text);
        // The right arrow's alpha drops to 0 on Armor03.
        Assert.Equal(0f, View.arrowRight.alpha);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AllyTabMovesAlliesBetweenSlotsAndBuysThem()
    {
        GameManager.PlusOrMinusPlayerCash(10000);
        GameManager.PlusOrMinusPlayerDiamond(90);
        Warehouse(ItemTypes.Ally);

        // The ally tab opens on Ally17 with button 0; one Next shows Ally12 for Ally_01, which is
        // equipped in slot 1 and shows button 2.
        Assert.Equal("Ally17", View.lblName.text);
        Assert.True(Shown(0));
        View.Next();
        Settle();
        var first = ItemsDataBase.Instance.GetAllyByID("Ally_01");
        Assert.Equal("Ally12", View.lblName.text);
        Assert.Equal(1, first.IdxEquiped);
        Assert.True(Shown(2));

        // IdxEquiped drops to 0 on disequip; EquipRight then stores 2 as LastEquipedIdx while the
        // ally sits at position 1 of the equipped list, so stored slots run one above list
        // positions.
        View.Disequip();
        Assert.Equal(0, first.IdxEquiped);
        Assert.True(Shown(3));
        View.EquipRight();
        Assert.Same(first, ItemsDataBase.Instance.GetEquipedAllies()[1]);
        Assert.Equal(2, xDataPrefs.Get<int>("LastEquipedIdx"));

        View.FirstCompoUpgrade();
        Assert.Equal(2, first.CurrentDamageLevel);
        Assert.Equal("LV:2", View.FirstDetail.LevelLbl.text);
        View.ThirdCompoUpgrade();
        Assert.Equal(new[] { "6.00 %", "+1.00 % " }, new[] { View.ThirdDetail.ValueLbl.text, View.ThirdDetail.UpgradeValueLbl.text });

        View.Next();
        Settle();
        var medic = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        // The coin purchase needs the popup confirmed; EquipLeft then places the medic ahead of
        // Ally_01 in the equipped list.
        View.PurchaseWithCoins();
        Popup.OnOKClick();
        Assert.True(medic.IsPurchased);
        Assert.True(Shown(3));
        View.EquipLeft();
        Assert.Equal(new[] { medic, first }, ItemsDataBase.Instance.GetEquipedAllies());
        Assert.True(Shown(2));
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void ItemTabShowsTheDescriptionAndAddsToTheStock()
    {
        Warehouse(ItemTypes.Item);
        var item = ItemsDataBase.Instance.GetAllItems()[0];
        int stock = item.ItemsStock;

        Assert.Empty(FrameDriver.Exceptions);
        Assert.Equal(item.PName, View.lblName.text);
        // The item tab hides the first compo, puts the description key in ThirdDetail and shows
        // the stock in SpecialDetail with "N0".
        Assert.False(View.Compos[0].gameObject.activeSelf);
        Assert.Equal("item-desc-" + item.Setting.PrefabName, View.ThirdDetail.ValueLbl.text);
        Assert.Equal(stock.ToString("N0"), View.SpecialDetail.ValueLbl.text);

        View.PurchaseWithCoins();
        Assert.Equal(stock + 1, item.ItemsStock);
        Assert.Equal((stock + 1).ToString("N0"), View.SpecialDetail.ValueLbl.text);
        // The expected 1000 minus the price means this test starts from 1000 cash, since it adds
        // none itself.
        Assert.Equal(1000u - (uint)item.CashPrice, GameManager.PlayerCash);
        Assert.Empty(FrameDriver.Exceptions);
    }
}
