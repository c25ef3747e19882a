using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The badge counts of the menus. A warehouse item counts one for each stat still at level 1 while
/// the player is above level 1 (owned items only) and one when it has the fragments to advance, as
/// the model pages show them; a mission counts when it is complete and its reward not taken.
/// </summary>
public class ReddotManager : MonoBehaviour
{
    private static readonly ItemTypes[] WarehouseTypes = { ItemTypes.PrimaryWeapon, ItemTypes.SecondaryWeapon, ItemTypes.Armor, ItemTypes.Ally };

    private readonly Dictionary<ItemTypes, Dictionary<string, int>> warehouseDots = new Dictionary<ItemTypes, Dictionary<string, int>>();
    private int dailyMissionDots;
    private int mainMissionDots;

    public static ReddotManager Instance
    {
        get { return Singleton<ReddotManager>.Instance; }
    }

    /// <summary>
    /// False until the counts have been made, and while a later refresh is waiting for its frame.
    /// </summary>
    public bool IsReady { get; private set; }

    public bool NeedRefreshDailyDot { get; set; }
    public bool NeedRefreshSevenDayDot { get; set; }

    /// <summary>
    /// The daily login reward of today is not taken yet.
    /// </summary>
    public bool DailyShowDot
    {
        get { return DailyRewardsViewPage.IsNewDay; }
    }

    /// <summary>
    /// A day's reward of the seven-day sign-in is waiting.
    /// </summary>
    public bool SevenDayShowDot
    {
        get { return SevenDayPopup.CanReceive; }
    }

    private void Start()
    {
        RefreshWarehouseDots(false);
        RefreshMissionDots(false);
    }

    /// <summary>
    /// Counts the warehouse badges again, on the next frame when delayed is true.
    /// </summary>
    public void RefreshWarehouseDots(bool delayed = true)
    {
        IsReady = false;
        if (delayed)
        {
            StartCoroutine(RefreshNextFrame());
            return;
        }
        foreach (var type in WarehouseTypes)
        {
            warehouseDots[type] = CountWarehouseDots(type);
        }
        IsReady = true;
    }

    public void RefreshMissionDots(bool delayed)
    {
        if (MissionController.Instance == null)
        {
            return;
        }
        dailyMissionDots = MissionController.Instance.DailyMissionMap.Values.Count(IsRewardWaiting);
        mainMissionDots = MissionController.Instance.MainMissionMap.Values.Count(IsRewardWaiting);
    }

    public Dictionary<string, int> CheckWarehouseDotByType(ItemTypes type)
    {
        Dictionary<string, int> dots;
        return warehouseDots.TryGetValue(type, out dots) ? dots : new Dictionary<string, int>();
    }

    public int CheckAllDotByType(ItemTypes type)
    {
        return CheckWarehouseDotByType(type).Values.Sum();
    }

    /// <summary>
    /// The badges of one type, or of the whole warehouse for Undefine.
    /// </summary>
    public int CheckWarehouseReddot(ItemTypes type)
    {
        return type == ItemTypes.Undefine ? WarehouseTypes.Sum(t => CheckAllDotByType(t)) : CheckAllDotByType(type);
    }

    /// <summary>
    /// The missions whose reward waits: group 0 counts every group, 1 + (int)MissionGroup one group.
    /// </summary>
    public int CheckMissionReddot(int group)
    {
        switch (group)
        {
            case 0:
                return dailyMissionDots + mainMissionDots;
            case 1 + (int)MissionController.MissionGroup.Daily:
                return dailyMissionDots;
            default:
                return mainMissionDots;
        }
    }

    private IEnumerator RefreshNextFrame()
    {
        yield return null;
        RefreshWarehouseDots(false);
    }

    private static bool IsRewardWaiting(BaseMission mission)
    {
        return mission.IsUnlock() && mission.IsComplete() && mission.CurrentComplete != -1;
    }

    private static Dictionary<string, int> CountWarehouseDots(ItemTypes type)
    {
        var dots = new Dictionary<string, int>();
        foreach (var model in Models(type))
        {
            int count = model.NextLevelFragments > 0 && model.CurrentFragments >= model.NextLevelFragments ? 1 : 0;
            if (model.IsPurchased && GameManager.PlayerLevel > 1)
            {
                count += StatLevels(model).Count(level => level == 1);
            }
            dots[model.ID] = count;
        }
        return dots;
    }

    private static BaseItemModel[] Models(ItemTypes type)
    {
        switch (type)
        {
            case ItemTypes.Armor:
                return ItemsDataBase.Instance.GetAllArmors();
            case ItemTypes.Ally:
                return ItemsDataBase.Instance.GetAllAllies();
            default:
                return ItemsDataBase.Instance.GetAllGunsByType(type);
        }
    }

    // The stats whose level-1 state the model pages mark.
    private static int[] StatLevels(BaseItemModel model)
    {
        var gun = model as GunModel;
        if (gun != null)
        {
            return new[] { gun.CurrentDamageLevel, gun.CurrentReloadDurationLevel, gun.CurrentCriticalRatingLevel, gun.CurrentSpreadLevel };
        }
        var armor = model as ArmorModel;
        if (armor != null)
        {
            return new[] { armor.CurrentArmorHPLevel, armor.CurrentPlayerHPLevel };
        }
        var ally = (AllyModel)model;
        return new[] { ally.CurrentDamageLevel, ally.CurrentHPLevel, ally.CurrentSkillLevel };
    }
}
