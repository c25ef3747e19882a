/*
 * Exercises the game's item catalogue, equipment, purchases, experience, slow motion, upgrades,
 * lottery and sales against a fresh game. Each test reads and changes shared singletons such as
 * ItemsDataBase, GameManager, TimeManager and SaleManager. It then checks what the catalogue
 * returns, what the player's balances hold and, after Relaunch, what is kept in the preferences
 * folder. The base class's constructor starts every test on its own empty folder, so changes made
 * in one test never reach another.
 */
using System.Linq;
using Assets._Assets_.Scripts.Server;
using belranex.UI;
using GameDataEditor;
using Lottery;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests run one at a time, as EngineTest's assembly attribute turns off parallel runs, because
/// every test reads and writes static game state.
/// </summary>
public class CatalogueTests : EngineTest
{
    /// <summary>
    /// Reads Instance on each access instead of caching it, so that after Relaunch puts the static
    /// fields back the tests see the database as the new game holds it.
    /// </summary>
    static ItemsDataBase Db { get { return ItemsDataBase.Instance; } }

    [Fact]
    public void CatalogueFindsGunsArmoursAlliesItemsAIDataAndTables()
    {
        var primaries = Db.GetAllGunsByType(ItemTypes.PrimaryWeapon);
        Assert.All(primaries, gun => Assert.Equal(ItemTypes.PrimaryWeapon, gun.Type));
        Assert.Contains(Db.GetGunByID("101"), Db.GetAllGunsByType(ItemTypes.SecondaryWeapon));
        // Assert.Same checks for the very same model object, so the lookups by PName and by the
        // long ID must hit one cached entry, not build copies.
        Assert.Same(Db.GetGunByPName("zhuqiang04"), Db.GetGunByID("Weapon.Firearm.04"));
        Assert.Same(Db.GetGunByID("04"), Db.GetGunByCName("AK47"));

        // Hidden items show once owned.
        Assert.DoesNotContain(Db.GetGunByID("32"), Db.GetAllGunsByTypeAndShowcase(ItemTypes.PrimaryWeapon));
        // Buying item 32 must make it appear in the showcase list even though its setting hides
        // it.
        Db.GetGunByID("32").IsPurchased = true;
        Assert.Contains(Db.GetGunByID("32"), Db.GetAllGunsByTypeAndShowcase(ItemTypes.PrimaryWeapon));
        // Armor_02 sits at index 1 of the armour showcase list, so the list keeps the catalogue's
        // order.
        Assert.Equal(Db.GetArmorByID("Armor_02"), Db.GetAllItemsByShowcase(ItemTypes.Armor)[1]);
        Db.GetArmorByID("Armor_03").Setting.Showcase = false;
        Assert.DoesNotContain(Db.GetArmorByID("Armor_03"), Db.GetAllItemsByShowcase(ItemTypes.Armor));

        // Ally17 leads; a player with no ally is given the next one for the tutorial.
        var allies = Db.GetAllAllies();
        Assert.Equal("Ally17", allies[0].PName);
        // In a fresh game exactly one ally is owned, the one at index 1, and the next line finds
        // it equipped in slot 0.
        Assert.Equal(new[] { allies[1] }, allies.Where(ally => ally.IsPurchased));
        Assert.Same(allies[1], Db.GetEquipedAllies()[0]);
        Assert.Equal("Ally17", Db.GetAllItemsByShowcase(ItemTypes.Ally)[0].PName);

        Assert.DoesNotContain(Db.GetAllItems(), item => item.ID == "Item_03");
        Assert.Equal("Item_04", Db.GetItem("RPG").ID);

        Assert.IsType<AllySetting>(Db.GetAIData("Ally_02"));
        Assert.Equal(400f, ((EnemySetting)Db.GetAIData("Enemy_201")).HP);
        Assert.IsType<ZombieSetting>(Db.GetAIData("Zombie_101"));
        // Barrel_01 is none of the ally, enemy or zombie kinds, so the lookup returns null rather
        // than throwing.
        Assert.Null(Db.GetAIData("Barrel_01"));
        Assert.Equal(200, ((ArmorSetting)Db.GetArmorData("Armor_01")).PlayerHP);

        // These counts and keys pin the size of the loaded tables; if a data table changes, these
        // numbers must change with it.
        Assert.Equal(6, Db.AllJidiInfoData.Count);
        Assert.Equal(3, Db.AllJidiLevelInfo.Count(info => info.JidiId == 2));
        Assert.Equal(Enumerable.Range(1, 7), Db.SevenDayRewardInfo.Select(day => day.Day));
        Assert.Equal(31, Db.DailyRewardInfo.Count);
        Assert.Equal("Armor_02", Db.GetMonthRewardByMonthId(14).ItemKey);
        Assert.Contains(Db.DailyMissionInfo, mission => mission.MissionName == "PlayGame");
        Assert.Contains(Db.MainMissionInfo, mission => mission.MissionName == "Level" && mission.MissionStage == 1);
        Assert.Equal(4, Db.FindDropDownsById("1_1_0").Count);
    }

    [Fact]
    public void EquippedGunsArmourAndAlliesAreKeptAfterARelaunch()
    {
        var ak = Db.GetGunByID("04");
        ak.IsPurchased = true;
        Db.Equip(ak);
        Db.Equip(Db.GetGunByID("102"));
        Db.Equip(Db.GetArmorByID("Armor_02"));
        var medic = Db.GetAllyByID("Ally_02");
        // Equip returns the slot the ally landed in as an int, here the Right slot that was asked
        // for.
        Assert.Equal((int)AllySlot.Right, Db.Equip(medic, true, AllySlot.Right));
        Assert.Equal(new[] { ak, Db.GetGunByID("102") }, Db.GetEquipedGuns());
        Assert.False(Db.GetGunByID("01").IsEquiped);

        Relaunch();
        // The equipped guns come back in slot order, primary before secondary, and Relaunch shows
        // the choice was saved.
        Assert.Equal(new[] { "04", "102" }, Db.GetEquipedGuns().Select(gun => gun.ID));
        Assert.Equal("Armor_02", Db.GetEquipedArmor().ID);
        Assert.False(Db.GetArmorByID("Armor_01").IsEquiped);
        Assert.Equal("Ally_02", Db.GetEquipedAllies()[1].ID);

        // Unequipping returns the Null slot, empties index 1 of the equipped allies and sets
        // IdxEquiped back to 0.
        Assert.Equal((int)AllySlot.Null, Db.Equip(Db.GetAllyByID("Ally_02"), false, AllySlot.Null));
        Assert.Null(Db.GetEquipedAllies()[1]);
        Assert.Equal(0, Db.GetAllyByID("Ally_02").IdxEquiped);

        // The armour comes off, and a gun slot taken off twice stays empty.
        Db.Disequip(ItemTypes.Armor);
        Db.Disequip(ItemTypes.SecondaryWeapon);
        // The second call on an already empty slot must neither throw nor equip anything.
        Db.Disequip(ItemTypes.SecondaryWeapon);
        Assert.Null(Db.GetEquipedArmor());
        Assert.False(Db.GetArmorByID("Armor_02").IsEquiped);
    }

    [Fact]
    public void DropsRollEachRowOfTheLevelByItsProbability()
    {
        var rows = Db.FindDropDownsById("1_1_0");
        // Every key starts at zero, and a rolled key that is not one of the level's rows would
        // make the indexer below throw.
        var counts = rows.ToDictionary(row => row.Key, row => 0);
        for (int i = 0; i < 2000; i++)
        {
            foreach (var drop in Db.GetDropDownRewardByMapId("1_1_0"))
            {
                counts[drop.Key]++;
            }
        }
        foreach (var row in rows)
        {
            // Over 2000 rolls, count / 20 turns a hit count into a percentage: 600 hits give 30,
            // which passes for a Probability of 30 within the five-point margin of 25 to 35.
            Assert.InRange(counts[row.Key] / 20f, row.Probability - 5f, row.Probability + 5f);
        }
        // An unknown map id yields an empty list, not null.
        Assert.Empty(Db.GetDropDownRewardByMapId("9_9_9"));
    }

    [Fact]
    public void BuyingPaysFirstAndRefusesWhatTheBalanceCannotCover()
    {
        var popup = PopupScene();
        uint cash = GameManager.PlayerCash;
        var ak = Db.GetGunByID("04");
        // With the starting cash below the AK's price, the action is not run, the popup shows the
        // not-enough-cash key and the balance is untouched.
        GameManager.PurchaseActionWithCash(ak.CashPrice, () => ak.IsPurchased = true);
        Assert.False(ak.IsPurchased);
        Assert.Equal("msg-NotEnoughCash", popup.MessageLabel.text);
        Assert.Equal(cash, GameManager.PlayerCash);
        // Closes the popup so the next purchase starts with no dialog open.
        UIPopup.KillAll();

        GameManager.PlusOrMinusPlayerCash(5000);
        GameManager.PurchaseActionWithCash(ak.CashPrice, () => ak.IsPurchased = true);
        Assert.True(ak.IsPurchased);
        // The balance rises by 5000 and falls by the AK's price of 3000.
        Assert.Equal(cash + 5000 - 3000, GameManager.PlayerCash);

        // A gun above the player's level costs its price in diamonds, after the player agrees.
        var scar = Db.GetGunByID("06");
        // Taking 100 diamonds fails and returns false, because the fresh balance is below 100.
        Assert.False(GameManager.PlusOrMinusPlayerDiamond(-100));
        GameManager.PlusOrMinusPlayerDiamond(100);
        GameManager.PurchaseActionWithDiamond(GameManager.ConverCashToDiamond(scar.CashPrice), () => scar.IsPurchased = true, scar.UnlockLevel);
        Assert.False(scar.IsPurchased);
        // A diamond purchase waits for the popup's OK, so the action runs only after this click.
        popup.OnOKClick();
        Assert.True(scar.IsPurchased);
        // 110 is the fresh balance of 10 plus the 100 added above, so the difference is what was
        // spent.
        Assert.Equal(GameManager.ConverCashToDiamond(scar.CashPrice), 110 - (int)GameManager.PlayerDiamond);

        // One cup per warehouse type: three primary guns, the pistol, the armour and the tutorial's ally.
        GameManager.RefreshCups();
        Assert.Equal(3, GameManager.GetAllCups()[0].Value);
        Assert.Equal(6 * GameManager.CupPreDemage, GameManager.GetCupDamage());

        Relaunch();
        // The purchases leave cash 2000 above the start, and Relaunch shows the balance was saved.
        Assert.Equal(cash + 2000, GameManager.PlayerCash);
        Assert.True(Db.GetGunByID("06").IsPurchased);
    }

    [Fact]
    public void ExperienceRaisesTheLevelRefillsStaminaAndCountsTheLevelMission()
    {
        Account account = SignIn("rex");
        var missions = SceneObject<MissionController>("Missions");
        FrameDriver.Step();
        // Drops stamina by 10 so that the refill on level-up can be seen.
        ActionManager.Instance.Add(-10);
        bool called = false;

        // One point short of CalculateExp(3) gives level 2 and runs the callback; the single point
        // added next reaches level 3 with PlayerExp exactly CalculateExp(3).
        GameManager.PlusPlayerExp((int)GameManager.CalculateExp(3) - 1, () => called = true);

        Assert.True(called);
        Assert.Equal(2u, GameManager.PlayerLevel);
        Assert.Equal(ActionManager.CurrentMaxStamina, ActionManager.Instance.Stamina);
        Assert.Equal(2, missions.GetMainMission("Level", 0).CurrentComplete);
        GameManager.PlusPlayerExp(1, null);
        Assert.Equal(3u, GameManager.PlayerLevel);
        Assert.Equal(GameManager.CalculateExp(3), GameManager.PlayerExp);

        // The account the server sent last names the player; it holds no level, so the player's stays.
        GameManager.resetGameManager();
        Assert.Equal(account.userName, GameManager.PlayerName);
        Assert.Equal(3u, GameManager.PlayerLevel);
    }

    [Fact]
    public void ChaptersOpenWithThePlayerLevelAndPowerCountsWhatIsEquipped()
    {
        // Chapter 2 reports 10 until the player reaches level 10, and 0 once the player has.
        Assert.Equal(0, GameManager.GetUnlockLevelOfChapter(1));
        Assert.Equal(10, GameManager.GetUnlockLevelOfChapter(2));
        GameManager.PlusPlayerExp((int)GameManager.CalculateExp(10), null);
        Assert.Equal(0, GameManager.GetUnlockLevelOfChapter(2));

        float primary = GameManager.CalcCurrentPower(0);
        Assert.True(GameManager.CalcCurrentPower(2) > primary);
        Db.Equip(Db.GetGunByID("13"));
        Assert.True(GameManager.CalcCurrentPower(0) > primary);

        // 1.ToChapterString() must give the key "Chapter1", which is read back after Relaunch.
        GameManager.ChapterUnlockIndex[1.ToChapterString()].CurrentUnlockIndex = 6;
        Relaunch();
        Assert.Equal(6, GameManager.ChapterUnlockIndex["Chapter1"].CurrentUnlockIndex);
        Assert.True(GameManager.InfinityModeUnlocked);
    }

    [Fact]
    public void SlowMotionKeepsTheSlowestScaleUntilItsTimeRunsOut()
    {
        int changes = 0;
        System.Action count = () => changes++;
        TimeManager.Callback += count;
        // A one-second slow at 0.5 and a tagged 0.1-second slow at 0.2 overlap, and the slower
        // scale, 0.2, wins.
        TimeManager.SlowTime(0.5f, 1f, true);
        TimeManager.StartSlowTimeWithTag(this, 0.2f, 0.1f);
        Assert.Equal(0.2f, TimeManager.TimeScale);
        // After four frames the tagged slow has run out and the scale returns to the remaining
        // 0.5.
        FrameDriver.Step(4);
        Assert.Equal(0.5f, TimeManager.TimeScale);
        Assert.True(TimeManager.DeltaTime(true) < TimeManager.DeltaTime(false));
        TimeManager.StopSlowTimeWithTag(null);
        TimeManager.Callback -= count;
        Assert.Equal(1f, TimeManager.TimeScale);
        // The callback ran four times between starting the slows and stopping them.
        Assert.Equal(4, changes);
    }

    [Fact]
    public void UpgradesAndAdvancesRaiseStatsAndPrices()
    {
        var ak = Db.GetGunByID("04");
        float damage = ak.CurrentDamage;
        int price = ak.CurrentDamageUpgradePrice;
        // Each damage level adds 4, so NextLevelDamage equals CurrentDamage after one level is
        // bought, while the upgrade price goes up.
        Assert.Equal(damage + 4f, ak.NextLevelDamage);
        ak.CurrentDamageLevel++;
        Assert.Equal(damage + 4f, ak.CurrentDamage);
        Assert.True(ak.CurrentDamageUpgradePrice > price);

        float dps = ak.DPS;
        // An advance raises DPS by 10 percent, compared to three decimal places.
        Assert.Equal(ak.NextAdvanceLevelDPS, dps * 1.1f, 3);
        ak.CurrentFragments = ak.NextLevelFragments;
        ReddotManager.Instance.RefreshWarehouseDots(false);
        // Reaching the fragments needed for the next advance lights the warehouse red dot for gun
        // "04".
        Assert.Equal(1, ReddotManager.Instance.CheckWarehouseDotByType(ItemTypes.PrimaryWeapon)["04"]);
        ak.CurrentAdvancedLevel = ak.MaxAdvancedLevel;
        // At the maximum advance no further fragments are needed, so the value is 0.
        Assert.Equal(0, ak.NextLevelFragments);

        var ally = Db.GetAllyByID("Ally_02");
        float hp = ally.CurrentParam(AllyModel.Attributes.HP);
        Assert.Equal(hp + 50f, ally.NextLevelParam(AllyModel.Attributes.HP));
        Assert.True(ally.CurrentParam(AllyModel.Attributes.DPS) > ally.CurrentParam(AllyModel.Attributes.Damage));
        var armor = Db.GetArmorByID("Armor_02");
        Assert.Equal(armor.CurrentArmorHP + 20, armor.NextLevelArmorHP);

        Relaunch();
        // Relaunch keeps damage level 2 (1 plus the one raise) and advance level 5, which is
        // MaxAdvancedLevel for this gun.
        Assert.Equal(2, Db.GetGunByID("04").CurrentDamageLevel);
        Assert.Equal(5, Db.GetGunByID("04").CurrentAdvancedLevel);
    }

    [Fact]
    public void LotteryGrantsEachKindOfPrize()
    {
        SceneObject<MissionController>("Missions");
        // The main page's badges load the warehouse's catalogues first.
        Assert.False(ReddotManager.Instance.IsReady);
        FrameDriver.Step();
        uint cash = GameManager.PlayerCash;
        // With Rate 10, a roll of 11 yields no prize, while Draw below rolls 10 and always gets
        // one.
        Assert.Null(new LotteryInfo { type = LotteryType.Coin, min = 100, max = 100, Rate = 10 }.CheckOut(11));

        Assert.Equal(RewardType.Coin, Draw(LotteryType.Coin, 100).rewardType);
        Assert.Equal(cash + 100, GameManager.PlayerCash);
        Draw(LotteryType.Diamond, 5);
        // The fresh balance of 10 plus the 5 drawn.
        Assert.Equal(15u, GameManager.PlayerDiamond);
        int stamina = ActionManager.Instance.Stamina;
        Assert.Equal(RewardType.Power, Draw(LotteryType.Power, 10).rewardType);
        Assert.Equal(stamina + 10, ActionManager.Instance.Stamina);
        Draw(LotteryType.Sweep, 2);
        Assert.Equal(2, GameManager.PlayerSwapcard);
        Assert.Equal(RewardType.Item, Draw(LotteryType.RPG, 3).rewardType);
        // The RPG stock ends at 5 after the 3 drawn.
        Assert.Equal(5, Db.GetItem("RPG").ItemsStock);

        var fragments = Draw(LotteryType.Armor, 4, quality: 3, fragment: true);
        Assert.Equal(RewardType.Fragment, fragments.rewardType);
        Assert.Equal(4, Db.GetArmorByID("Armor_03").CurrentFragments);

        // No ally has quality 4, so the draw falls back to quality 3; an ally owned already turns into fragments.
        var ally = Draw(LotteryType.Ally, 1, quality: 4);
        Assert.Equal(RewardType.Item, ally.rewardType);
        Assert.Equal("Ally17", ally.model.PName);
        Assert.True(ally.model.IsPurchased);
        // Drawing the already owned Ally17 again gives no second ally but 5 fragments, shown next
        // in CurrentFragments.
        Assert.Equal(5, Draw(LotteryType.Ally, 1, quality: 4).disintegrate);
        Assert.Equal(5, ally.model.CurrentFragments);
        Assert.True(Draw(LotteryType.Ally2, 1).model.IsPurchased);
        // The main "Ally" mission counts 3 once the draws above have added allies.
        Assert.Equal(3, MissionController.Instance.GetMainMission("Ally", 0).CurrentComplete);
    }

    /// <summary>
    /// Setting min and max to the same amount fixes the prize size, and rolling 10 against Rate 10
    /// makes the draw succeed.
    /// </summary>
    static RewardInfo Draw(LotteryType type, int amount, int quality = 0, bool fragment = false)
    {
        return new LotteryInfo { type = type, min = amount, max = amount, quality = quality, fragment = fragment, Rate = 10 }.CheckOut(10);
    }

    [Fact]
    public void SalesOfferUnownedGunsAndTellThePackContents()
    {
        var pack = SaleManager.GetSale(SaleManager.Promotion.SalePack1);
        Assert.Equal(IAPSKU.SalePack1, pack.SKU);
        Assert.Equal(UIPopup.Type.SalePackage, pack.PopupType);
        Assert.Equal("zhuqiang04", SaleManager.GunPName);
        // GetInfo describes the sale fetched last: 2000 coins for SalePack1, then 0 for the gold
        // AK47 sale.
        Assert.Equal(2000, SaleManager.GetInfo().Coin);

        var gold = SaleManager.GetSale(SaleManager.Promotion.GoldAK47);
        Assert.Equal(UIPopup.Type.SpecialSale, gold.PopupType);
        Assert.Equal(ItemTypes.PrimaryWeapon, gold.Gun.Type);
        Assert.Equal(ItemTypes.SecondaryWeapon, SaleManager.GetSale(SaleManager.Promotion.GoldAWP).Gun.Type);
        Assert.Equal(0, SaleManager.GetInfo().Coin);

        gold.Gun.IsPurchased = true;
        // Once the offered gun is owned its sale is withdrawn, and there is no current sale.
        Assert.Null(SaleManager.GetSale(SaleManager.Promotion.GoldAK47));
        Assert.Null(SaleManager.GetCurrentSale());
        Assert.Null(SaleManager.GetSale(SaleManager.Promotion.AdColony));

        Assert.Null(SaleManager.GetSale(SaleManager.Promotion.SaleItems).Gun);
        Assert.Equal(10, SaleManager.GetInfo().Revive);
        // Clear empties the info, so its Title reads null.
        SaleManager.Clear();
        Assert.Null(SaleManager.GetInfo().Title);
    }
}
