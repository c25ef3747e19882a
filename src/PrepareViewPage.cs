using belranex.Actions;
using UnityEngine;

/// <summary>
/// The page before a level: the equipped guns, armour, allies and items, a click on one opens
/// the warehouse on its tab, and start plays the level chosen on the map.
/// </summary>
public class PrepareViewPage : BasePrimaryViewPage
{
    public enum From
    {
        Map
    }

    /// <summary>The page that opened this one, where back returns.</summary>
    public From FromViewPage;

    public PrepareWeaponItem[] WeaponItems;
    public AllyItem AllyItem;
    public PrepareItem PrepareItem;

    public override void BeginShow()
    {
        base.BeginShow();
        foreach (var weaponItem in WeaponItems)
        {
            weaponItem.SetValue();
        }
        AllyItem.SetValue();
        PrepareItem.SetValue();
    }

    /// <summary>
    /// Opens the warehouse on the type's tab with the item at index selected (-1: none); its back
    /// button returns here.
    /// </summary>
    public void OnWeaponClick(ItemTypes type, int index = -1)
    {
        var warehouse = UIManager.Instance.WarehouseViewPage;
        warehouse.FromIndex = 2;
        UIManager.Instance.TranslatePage(this, warehouse);
        // Before the tab changes: the tab's model state opens on the selection as it begins.
        warehouse.selIndex = index;
        warehouse.SetToggle(type);
    }

    /// <summary>
    /// A play costs (5 + chapter) * (type + 1) stamina, a sweep's cost for one time; without it
    /// the player is offered stamina for diamonds.
    /// </summary>
    public void OnBtnStartClick()
    {
        var level = GameManager.CurrentPlayingLevel;
        int stamina = (5 + level.Chapter) * (level.Type + 1);
        if (!ActionManager.Instance.UseStamina(stamina))
        {
            ActionManager.Instance.ShowPurchaseStamina(Localization.Get("msg-stamina-not-enouth"));
            return;
        }
        MissionManager.Instance.AddCurrentLevelMissions(GameManager.CurrentPlayingLevelId);
        LoadManager.loadGame();
    }

    public void OnBtnBackClick()
    {
        switch (FromViewPage)
        {
            case From.Map:
                UIManager.Instance.TranslatePage(this, UIManager.Instance.MapViewPage);
                break;
        }
    }
}
