using System;
using System.Collections.Generic;
using System.Linq;
using belranex.UI;
using GameDataEditor;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The player's state and progress, kept across launches in the "UserDocument" preferences.
/// </summary>
public static class GameManager
{
    private const string UserDocument = "UserDocument";
    private const int TipCount = 10;
    private const int StartCash = 1000;
    private const int StartDiamond = 10;
    private const int CashPerDiamond = 100;
    private const int LevelsPerChapter = 10;
    private const long GiftBagTicks = 1728000000000L;
    private const string ReleaseSignature = "";

    /// <summary>The level modes; a set of them is tested with masks.</summary>
    [Flags]
    public enum GameMode
    {
        Normal = 1,
        Elite = 2,
        Dungeon = 4,
        Endless = 8,
        MultiPlay = 16
    }

    /// <summary>The kind of play of a level (MapLevel's LevelType).</summary>
    public enum GameType
    {
        Normal = 0,
        Sniper = 1
    }

    /// <summary>The bonus to damage, in percent, of each cup level.</summary>
    public const int CupPreDemage = 5;

    // The session state: the level being played and how.
    public static GDEMapLevelData CurrentPlayingLevel { get; set; }
    public static GameMapModel CurrentPlayingGameMap { get; set; }
    public static GameMode LevelMode { get; set; } = GameMode.Normal;
    public static GameType LevelType { get; set; }
    public static bool IsGameOver { get; set; }
    /// <summary>The last unlocked level the map page saw; null until it opens.</summary>
    public static string LastMapLevel { get; set; }
    /// <summary>Counts the victory screens shown, for the ad cadence.</summary>
    public static int GOSTick { get; set; }
    /// <summary>Days added to the server's date (debug).</summary>
    public static int ExtraDayCount { get; set; }
    /// <summary>The type of the item on trial; Undefine when none is.</summary>
    public static ItemTypes TrialType { get; set; } = ItemTypes.Undefine;
    /// <summary>The item the warehouse opens on next, once.</summary>
    public static BaseItemModel SpecialGun { get; private set; }
    public static readonly ChapterUnlockIndexes ChapterUnlockIndex = new ChapterUnlockIndexes();
    private static readonly List<KeyValuePair<string, int>> cups = new List<KeyValuePair<string, int>>();

    /// <summary>"chapter-number-type" of the level being played, e.g. "1-2-0".</summary>
    public static string CurrentPlayingLevelId
    {
        get { return CurrentPlayingLevel.Chapter + "-" + CurrentPlayingLevel.Number + "-" + CurrentPlayingLevel.Type; }
    }

    public static uint PlayerLevel
    {
        get { return (uint)xDataPrefs.Get(UserDocument, "PlayerLevel", 1); }
        private set { xDataPrefs.Set(UserDocument, "PlayerLevel", (int)value); }
    }

    /// <summary>The experience earned since the start; level n begins at CalculateExp(n).</summary>
    public static uint PlayerExp
    {
        get { return (uint)xDataPrefs.Get(UserDocument, "PlayerExp", 0); }
        private set { xDataPrefs.Set(UserDocument, "PlayerExp", (int)value); }
    }

    public static uint PlayerCash
    {
        get { return (uint)xDataPrefs.Get(UserDocument, "PlayerCash", StartCash); }
        private set { xDataPrefs.Set(UserDocument, "PlayerCash", (int)value); }
    }

    public static uint PlayerDiamond
    {
        get { return (uint)xDataPrefs.Get(UserDocument, "PlayerDiamond", StartDiamond); }
        private set { xDataPrefs.Set(UserDocument, "PlayerDiamond", (int)value); }
    }

    /// <summary>The sweep cards.</summary>
    public static int PlayerSwapcard
    {
        get { return xDataPrefs.Get(UserDocument, "PlayerSwapcard", 0); }
        private set { xDataPrefs.Set(UserDocument, "PlayerSwapcard", value); }
    }

    public static string PlayerName
    {
        get { return xDataPrefs.Get(UserDocument, "PlayerName", string.Empty); }
        private set { xDataPrefs.Set(UserDocument, "PlayerName", value); }
    }

    public static int VIP
    {
        get { return xDataPrefs.Get(UserDocument, "VIP", 0); }
        set { xDataPrefs.Set(UserDocument, "VIP", value); }
    }

    /// <summary>0 never paid, 1 the first-payment reward waits, -1 it was taken.</summary>
    public static int FirstPayTag
    {
        get { return xDataPrefs.Get(UserDocument, "FirstPayTag", 0); }
        set { xDataPrefs.Set(UserDocument, "FirstPayTag", value); }
    }

    /// <summary>The next diamond pack bought counts double.</summary>
    public static bool IAPDouble
    {
        get { return xDataPrefs.Get(UserDocument, "IAPDouble", true); }
        set { xDataPrefs.Set(UserDocument, "IAPDouble", value); }
    }

    /// <summary>The gift pack offered (1 to 3 by player level, 4 when over).</summary>
    public static int GiftType
    {
        get { return xDataPrefs.Get(UserDocument, "GiftType", 0); }
        set { xDataPrefs.Set(UserDocument, "GiftType", value); }
    }

    /// <summary>The UTC ticks the gift pack's 48 hours began at; 0 once it is bought.</summary>
    public static long GiftTime
    {
        get { return xDataPrefs.Get(UserDocument, "GiftTime", 0L); }
        set { xDataPrefs.Set(UserDocument, "GiftTime", value); }
    }

    public static bool InfinityModeUnlocked
    {
        get { return xDataPrefs.Get(UserDocument, "InfinityModeUnlocked", false); }
        set { xDataPrefs.Set(UserDocument, "InfinityModeUnlocked", value); }
    }

    /// <summary>A gift pack is on offer and its 48 hours have not passed.</summary>
    public static bool hasGiftBag()
    {
        return GiftType >= 1 && GiftType <= 3 && DateTime.UtcNow.Ticks - GiftTime <= GiftBagTicks;
    }

    /// <summary>The experience level begins at: 0 for level 1, 100 for 2, 250 for 3, 450 for 4, ...</summary>
    public static uint CalculateExp(uint level)
    {
        return level <= 1 ? 0 : 25 * (level - 1) * (level + 2);
    }

    /// <summary>
    /// Adds the experience and raises the level as far as it reaches; a level up refills the stamina,
    /// counts for the Level mission and is broadcast. The callback runs last.
    /// </summary>
    public static void PlusPlayerExp(int exp, Action callback)
    {
        uint level = PlayerLevel;
        PlayerExp += (uint)exp;
        while (PlayerExp >= CalculateExp(level + 1))
        {
            level++;
        }
        DataCollector.Collect(DataType.Exp, exp, DataOperate.Add);
        if (level > PlayerLevel)
        {
            int gained = (int)(level - PlayerLevel);
            PlayerLevel = level;
            ActionManager.Instance.LevelUp();
            if (MissionController.Instance != null)
            {
                MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Level, gained, string.Empty, 0);
            }
            Messenger.Broadcast(GlobalKeys.MSG_Player_LevelUP);
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>Adds cash, or takes it when amount is negative; false, changing nothing, when the cash is short.</summary>
    public static bool PlusOrMinusPlayerCash(int amount)
    {
        if (amount < 0 && PlayerCash < (uint)-amount)
        {
            return false;
        }
        PlayerCash = (uint)(PlayerCash + amount);
        return true;
    }

    public static bool PlusOrMinusPlayerDiamond(int amount)
    {
        if (amount < 0 && PlayerDiamond < (uint)-amount)
        {
            return false;
        }
        PlayerDiamond = (uint)(PlayerDiamond + amount);
        return true;
    }

    public static bool PlusOrMinusPlayerSwapcard(int amount)
    {
        if (PlayerSwapcard + amount < 0)
        {
            return false;
        }
        PlayerSwapcard += amount;
        return true;
    }

    /// <summary>Pays the price in cash, then runs the action; with too little cash, says so and runs nothing.</summary>
    public static void PurchaseActionWithCash(int price, Action action)
    {
        if (PlusOrMinusPlayerCash(-price))
        {
            action();
        }
        else
        {
            UIPopup.ShowAlert("msg-NotEnoughCash");
        }
    }

    /// <summary>
    /// Pays the price in diamonds, then runs the action. Buying before the unlock level asks first.
    /// </summary>
    public static void PurchaseActionWithDiamond(int price, Action action, int unlockLevel = 0)
    {
        Action pay = () =>
        {
            if (PlusOrMinusPlayerDiamond(-price))
            {
                action();
            }
            else
            {
                UIPopup.ShowAlert("msg-NotEnoughDiamond");
            }
        };
        if (unlockLevel > PlayerLevel)
        {
            UIPopup.ShowAlert(Localization.Format("msg-UnlockWithDiamond", unlockLevel, price), result =>
            {
                if (result == UIPopupResult.OK)
                {
                    pay();
                }
            });
        }
        else
        {
            pay();
        }
    }

    /// <summary>The diamonds a cash price costs, rounded up: 250 cash is 3 diamonds.</summary>
    public static int ConverCashToDiamond(int cashPrice)
    {
        return Mathf.CeilToInt(cashPrice / (float)CashPerDiamond);
    }

    public static void SetSpecialGun(BaseItemModel gun = null)
    {
        SpecialGun = gun;
    }

    /// <summary>
    /// The player level a chapter still needs: 0 once the player has it. Chapter n needs level
    /// (n - 1) * 10.
    /// </summary>
    public static byte GetUnlockLevelOfChapter(int chapter)
    {
        int level = (chapter - 1) * LevelsPerChapter;
        return (byte)(level > PlayerLevel ? level : 0);
    }

    /// <summary>
    /// The power of the equipped items for a level: the DPS of the guns it lets the player carry
    /// (PortableArms 0 the primary, 1 the secondary, else both) and of the allies, and a tenth of the
    /// armor's HP.
    /// </summary>
    public static float CalcCurrentPower(int portableArms)
    {
        float power = 0f;
        GunModel[] guns = ItemsDataBase.Instance.GetEquipedGuns();
        for (int i = 0; i < guns.Length; i++)
        {
            if (guns[i] != null && (portableArms == i || portableArms > 1 || portableArms < 0))
            {
                power += guns[i].DPS;
            }
        }
        foreach (AllyModel ally in ItemsDataBase.Instance.GetEquipedAllies())
        {
            if (ally != null)
            {
                power += ally.CurrentParam(AllyModel.Attributes.DPS);
            }
        }
        ArmorModel armor = ItemsDataBase.Instance.GetEquipedArmor();
        if (armor != null)
        {
            power += (armor.CurrentArmorHP + armor.CurrentPlayerHP) / 10f;
        }
        return power;
    }

    /// <summary>
    /// The highest (first four) and lowest (last four) current stats of the guns of a type.
    /// </summary>
    public static void MaxMinValueOfWeapon(ItemTypes type, ref float damage, ref float reloadDuration, ref float criticalRating, ref float spread,
        ref float damage2, ref float reloadDuration2, ref float criticalRating2, ref float spread2)
    {
        GunModel[] guns = ItemsDataBase.Instance.GetAllGunsByType(type);
        if (guns.Length == 0)
        {
            return;
        }
        damage = guns.Max(g => g.CurrentDamage);
        reloadDuration = guns.Max(g => g.CurrentReloadDuration);
        criticalRating = guns.Max(g => g.CurrentCriticalRating);
        spread = guns.Max(g => g.CurrentSpread);
        damage2 = guns.Min(g => g.CurrentDamage);
        reloadDuration2 = guns.Min(g => g.CurrentReloadDuration);
        criticalRating2 = guns.Min(g => g.CurrentCriticalRating);
        spread2 = guns.Min(g => g.CurrentSpread);
    }

    /// <summary>
    /// The highest (first two) and lowest (last two) current damage and HP of the allies.
    /// </summary>
    public static void MaxMinValueOfAlly(ref float maxDamage, ref float maxHP, ref float minDamage, ref float minHP)
    {
        AllyModel[] allies = ItemsDataBase.Instance.GetAllAllies();
        if (allies.Length == 0)
        {
            return;
        }
        maxDamage = allies.Max(a => a.CurrentParam(AllyModel.Attributes.Damage));
        maxHP = allies.Max(a => a.CurrentParam(AllyModel.Attributes.HP));
        minDamage = allies.Min(a => a.CurrentParam(AllyModel.Attributes.Damage));
        minHP = allies.Min(a => a.CurrentParam(AllyModel.Attributes.HP));
    }

    /// <summary>
    /// Counts the cups again: one a warehouse type, its level the items of that type owned, up to 4.
    /// Each title is "&lt;name&gt;_&lt;type&gt;".
    /// </summary>
    public static void RefreshCups()
    {
        cups.Clear();
        AddCup(ItemTypes.PrimaryWeapon, ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.PrimaryWeapon));
        AddCup(ItemTypes.SecondaryWeapon, ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.SecondaryWeapon));
        AddCup(ItemTypes.Armor, ItemsDataBase.Instance.GetAllArmors());
        AddCup(ItemTypes.Ally, ItemsDataBase.Instance.GetAllAllies());
    }

    /// <summary>Title and level of each cup, counted again.</summary>
    public static List<KeyValuePair<string, int>> GetAllCups()
    {
        RefreshCups();
        return cups;
    }

    /// <summary>The damage bonus of all cups, in percent.</summary>
    public static int GetCupDamage()
    {
        return GetAllCups().Sum(cup => cup.Value) * CupPreDemage;
    }

    /// <summary>
    /// Compares the certificate the app is signed with, read through the Android bridge, with the
    /// release one. The release signature is not part of the sources: without it the check fails.
    /// </summary>
    public static bool VerifySignature()
    {
        try
        {
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                var manager = activity.Call<AndroidJavaObject>("getPackageManager");
                // 64 is PackageManager.GET_SIGNATURES.
                var info = manager.Call<AndroidJavaObject>("getPackageInfo", activity.Call<string>("getPackageName"), 64);
                var signatures = info.Get<AndroidJavaObject[]>("signatures");
                return !string.IsNullOrEmpty(ReleaseSignature) && signatures.Length > 0 && signatures[0].Call<string>("toCharsString") == ReleaseSignature;
            }
        }
        catch (Exception e)
        {
            DEBUG.LogError("VerifySignature: " + e.Message);
            return false;
        }
    }

    /// <summary>Takes the player's name and level from the account the server sent last.</summary>
    public static void resetGameManager()
    {
        AccountGeneral general = ServerData.generalInstance;
        if (general == null)
        {
            return;
        }
        PlayerName = general.name;
        if (general.level > 0)
        {
            PlayerLevel = (uint)general.level;
        }
    }

    private static void AddCup(ItemTypes type, BaseItemModel[] models)
    {
        int owned = models.Count(model => model.IsPurchased);
        cups.Add(new KeyValuePair<string, int>(Localization.Get("cup-title-" + type) + "_" + type, Mathf.Min(owned, 4)));
    }

    /// <summary>The tutorial step; the tutorial runs from step 1 to 49 and a first launch starts at 1.</summary>
    public static int GuideStepNumber
    {
        get { return xDataPrefs.Get(UserDocument, "GuideStepNumber", 1); }
        set { xDataPrefs.Set(UserDocument, "GuideStepNumber", value); }
    }

    public static bool IsGuiding
    {
        get { return GuideStepNumber >= 1 && GuideStepNumber <= 49; }
    }

    /// <summary>Bought with the remove-ads product or granted by a promotion code.</summary>
    public static bool RemoveAds
    {
        get { return xDataPrefs.Get(UserDocument, "RemoveAds", false); }
        set { xDataPrefs.Set(UserDocument, "RemoveAds", value); }
    }

    /// <summary>One of the loading screen's tips, localized.</summary>
    public static string RandomTips()
    {
        return Localization.Get("loading-tips-" + Random.Range(1, TipCount + 1));
    }

    /// <summary>
    /// The saved unlock index of each chapter.
    /// </summary>
    public class ChapterUnlockIndexes
    {
        public ChapterUnlockIndexModel this[string chapter]
        {
            get { return new ChapterUnlockIndexModel(chapter); }
        }
    }
}
