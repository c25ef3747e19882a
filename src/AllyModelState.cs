/*
 * Specialises the model viewer for allies. It loads every ally from the item database,
 * instantiates the selected ally's UI prefab, and fills three stat panels (damage, HP, skill) plus
 * the fragment-based advance progress. Upgrade records which stat a button asked for and charges
 * cash, and OnUpgrade raises that stat once the purchase succeeds; advancing spends fragments
 * instead. Each change to purchase, level, advance or equip state is applied to the local
 * AllyModel first, sent to the item database with the base equipmentUpdateCallback, and followed
 * by Refresh and red-dot updates. begin picks the starting ally from an explicit selection, the
 * persisted last-equipped slot, or the first filled equipped slot.
 */
using System;

using DG.Tweening;

using UnityEngine;
using LitJson;
public class AllyModelState : AbstractModelState
{
    /// <summary>
    /// Values are the button ids passed to Upgrade. Advance is 4, and an id matching no member
    /// falls through the switch without effect.
    /// </summary>
    public enum AllyParam
    {
        Damage = 0,
        Hp = 1,
        Skill = 2,
        Advance = 4
    }

    /// <summary>
    /// Null if Current is not an AllyModel; Current indexes _allies with the base index.
    /// </summary>
    private AllyModel Ally { get { return Current as AllyModel; } }

    protected override ItemTypes type { get { return ItemTypes.Ally; } }

    protected override int Amount { get { return _allies.Length; } }

    protected override BaseItemModel Current { get { return _allies[index]; } }

    /// <summary>
    /// Set by Upgrade before the cash purchase so that OnUpgrade, run as the purchase callback,
    /// knows which stat to raise.
    /// </summary>
    private AllyParam _currentUpgradeParam;

    /// <summary>
    /// Returns early when the ally has no setting or the prefab named by PrefabPath plus "_UI"
    /// fails to load. In that case CurrentModel keeps its previous value.
    /// </summary>
    protected override void Draw()
    {
        var data = ItemsDataBase.Instance.GetAIData(Ally.ID) as AllySetting;
        if (data == null)
        {
            return;
        }
        var go = Resources.Load<GameObject>(data.PrefabPath + "_UI");
        if (!go)
        {
            return;
        }
        // The prefab is deactivated before cloning so the clone starts inactive while it is
        // parented and placed; the prefab itself is reactivated at the end.
        go.SetActive(false);
        CurrentModel = go == null ? null : GameObjectUtils.Instantiate(go).transform;
        if (CurrentModel)
        {
            // The clone is parented to the model controller with a fixed scale of 150 and an
            // offset of (-200, -250, 0), and is turned 180 degrees about the up axis.
            CurrentModel.SetParent(goModel.transform);
            CurrentModel.localScale = new Vector3(150, 150, 150);

            CurrentModel.localPosition = new Vector3(-200f, -250f, 0f);

            CurrentModel.localRotation = Quaternion.Euler(Vector3.up * 180);

            CurrentModel.gameObject.SetActive(true);
            CurrentModel.GetComponent<AgentAlly>().AllyComponent.AllyModel = Ally;

        }
        go.SetActive(true);
    }

    #region Methods

    protected override void OnShow()
    {
        if (CurrentModel)
        {
            // Moves the new model's object onto UIModelLayer before the base UI refresh runs.
            Layer.Set(CurrentModel.gameObject, UIMapState.UIModelLayer, true);
        }
        base.OnShow();
    }

    protected override void OnHide()
    {
        base.OnHide();
        ui.lblUnlockLevel.parent._TweenAlpha(false, 0.25f);
        ui.markEuipped._TweenAlpha(false, 0.25f);
    }

    protected override void Refresh()
    {
        base.Refresh();
        // Locked means below the unlock level and not yet bought. For example, an unlock level of
        // 10 at player level 8 shows the level label unless the ally is purchased.
        _isLocked = GameManager.PlayerLevel < Ally.UnlockLevel && !Ally.IsPurchased;
        ui.lblUnlockLevel.text = Localization.Format("lb-Lv", Ally.UnlockLevel);
        ui.lblUnlockLevel.parent._TweenAlpha(_isLocked, 0.25f);


        ui.FirstDetail.gameObject.SetActive(true);
        // Upgrade controls show only for bought allies. A locked ally is never bought, so the
        // purchase check alone decides.
        if (_isLocked || !Ally.IsPurchased)
        {
            ui.FirstDetail.UpgradeBtn._TweenAlpha(false, 0.25f);//升级1
            ui.FirstDetail.UpgradeValueLbl._TweenAlpha(false, 0.25f);

            ui.SecondDetail.UpgradeBtn._TweenAlpha(false, 0.25f);//升级2
            ui.SecondDetail.UpgradeValueLbl._TweenAlpha(false, 0.25f);

            ui.ThirdDetail.UpgradeBtn._TweenAlpha(false, 0.25f);//升级3
            ui.ThirdDetail.UpgradeValueLbl._TweenAlpha(false, 0.25f);
        }
        else
        {
            ui.FirstDetail.UpgradeBtn._TweenAlpha(true, 0.25f);//升级1
            ui.FirstDetail.UpgradeValueLbl._TweenAlpha(true, 0.25f);

            ui.SecondDetail.UpgradeBtn._TweenAlpha(true, 0.25f);//升级2
            ui.SecondDetail.UpgradeValueLbl._TweenAlpha(true, 0.25f);

            ui.ThirdDetail.UpgradeBtn._TweenAlpha(true, 0.25f);//升级3
            ui.ThirdDetail.UpgradeValueLbl._TweenAlpha(true, 0.25f);
            // A red dot marks a stat still at level 1 once the player is above level 1. Damage
            // level 1 at player level 3 shows it; at player level 1 it does not.
            ui.FirstDetail.SetReddot(Ally.CurrentDamageLevel == 1 && Ally.CurrentDamageLevel < GameManager.PlayerLevel);
            ui.SecondDetail.SetReddot(Ally.CurrentHPLevel == 1 && Ally.CurrentHPLevel < GameManager.PlayerLevel);
            ui.ThirdDetail.SetReddot(Ally.CurrentSkillLevel == 1 && Ally.CurrentSkillLevel < GameManager.PlayerLevel);
        }

        ui.Evaluation.text = ((int)Ally.CurrentParam(AllyModel.Attributes.Damage)).ToString("N0");

        ui.Evaluation.parent._TweenAlpha(false, 0.25f);
        ui.Stars._TweenAlpha(true, 0.25f);

        // Star i is visible when i is below the advance level, so advance level 2 shows the first
        // two stars.
        for (int i = 0; i < ui.AdvancedStars.Length; i++)
        {
            ui.AdvancedStars[i].alpha = (i < Ally.CurrentAdvancedLevel ? 1 : 0);
        }
        var advTargetPlay = ui.FragmentsProgress.transform.FindChild("Button");
        // NextLevelFragments of 0 marks the top advance level: the bar is full, the label reads
        // MAX and the advance button is hidden.
        if (Ally.NextLevelFragments > 0)
        {
            ui.FragmentsLbl.text = Ally.CurrentFragments + "/" + Ally.NextLevelFragments;
            // The float cast avoids integer division: 3 of 10 fragments gives 0.3, not 0.
            ui.FragmentsProgress.value = (float)Ally.CurrentFragments / Ally.NextLevelFragments;
            var loc = ui.AdvancedBtnLbl.GetComponent<UILocalize>();
            // Toggling the localizer makes it re-apply its key, which replaces a MAX text left
            // over from an earlier ally.
            loc.enabled = false;
            loc.enabled = true;
            if (advTargetPlay) advTargetPlay.gameObject.SetActive(true);
            // The advance red dot appears as soon as the owned fragments cover the cost.
            ui.SetReddot(Ally.CurrentFragments >= Ally.NextLevelFragments);
        }
        else
        {
            ui.FragmentsLbl.text = string.Empty;
            ui.FragmentsProgress.value = 1;
            ui.AdvancedBtnLbl.text = "MAX";
            if (advTargetPlay) advTargetPlay.gameObject.SetActive(false);
            ui.SetReddot(false);
        }

        RefreshAllyDetails();

        // Each panel gets the level, current value, gain to the next level, upgrade price, a mode
        // flag and a description. Damage and HP are truncated to int and grouped with N0; skill
        // values are printed as they are.
        ui.FirstDetail.SetDetail(Ally.CurrentDamageLevel.ToString(), ((int)Ally.CurrentParam(AllyModel.Attributes.Damage)).ToString("N0"),
            ((int)(Ally.NextLevelParam(AllyModel.Attributes.Damage) - Ally.CurrentParam(AllyModel.Attributes.Damage))).ToString("N0"), Ally.CurrentDamageUpgradePrice.ToString("N0"), 0,
            string.Empty);
        ui.SecondDetail.SetDetail(Ally.CurrentHPLevel.ToString(), ((int)Ally.CurrentParam(AllyModel.Attributes.HP)).ToString("N0"),
            ((int)(Ally.NextLevelParam(AllyModel.Attributes.HP) - Ally.CurrentParam(AllyModel.Attributes.HP))).ToString("N0"), Ally.CurrentHPUpgradePrice.ToString("N0"), 0,
            string.Empty);
        ui.ThirdDetail.SetDetail(Ally.CurrentSkillLevel.ToString(), Ally.CurrentParam(AllyModel.Attributes.Skill).ToString(),
            (Ally.NextLevelParam(AllyModel.Attributes.Skill) - Ally.CurrentParam(AllyModel.Attributes.Skill)).ToString(), Ally.CurrentSkillUpgradePrice.ToString("N0"), 1,
            Ally.SkillDescription);

        // IdxEquiped 0 means not equipped; any other value shows the equipped mark.
        ui.markEuipped._TweenAlpha(Ally.IdxEquiped != 0, 0.25f);
        UIRoot.Broadcast("OnManualTrigger");
    }

    /// <summary>
    /// Works like the base version, and also fills the first detail row with current damage next to
    /// damage at the next advance level.
    /// </summary>
    public override void ShowFragmentView()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.FragmentViewPage);

        FragmentViewPage.Instance.ModelToView(Current);
        FragmentViewPage.Instance.DetailCompos[0].SetDetail(((int)Ally.CurrentParam(AllyModel.Attributes.Damage)).ToString("N0"), Ally.NextAdvanceLevelParam(AllyModel.Attributes.Damage).ToString("N0"));
    }
    #endregion

    #region Methods

    void RefreshAllyDetails()
    {
        float rocketMedicAdd = 0, rifleAdd = 0, assaultAdd = 0, rocketMedic = 0;
        GameManager.MaxMinValueOfAlly(ref rocketMedicAdd, ref rifleAdd, ref assaultAdd, ref rocketMedic);
    }

    /// <summary>
    /// Damage, HP and skill each cost cash and are capped at MaxUpgradeLevel. Advance skips payment
    /// and goes to OnAdvance, capped at MaxAdvancedLevel. At a cap, a highest-level alert is shown.
    /// </summary>
    public override void Upgrade(int buttonId)
    {
        _currentUpgradeParam = (AllyParam)buttonId;
        switch (_currentUpgradeParam)
        {
            case AllyParam.Damage:
                if (Ally.CurrentDamageLevel < Ally.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Ally.CurrentDamageUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case AllyParam.Hp:
                if (Ally.CurrentHPLevel < Ally.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Ally.CurrentHPUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case AllyParam.Skill:
                if (Ally.CurrentSkillLevel < Ally.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Ally.CurrentSkillUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case AllyParam.Advance:
                if (Ally.CurrentAdvancedLevel < Ally.MaxAdvancedLevel)
                {
                    OnAdvance();
                }
                else
                {
                    highestLevel();
                }
                break;
        }

    }

    /// <summary>
    /// Plays the chosen panel's effect and raises that stat locally, then sends the new levels to
    /// the item database. The UI is refreshed from the local values right after the request is
    /// issued.
    /// </summary>
    protected override void OnUpgrade()
    {
        switch (_currentUpgradeParam)
        {
            case AllyParam.Damage:
                UIModelState.Instance.FirstDetail.ShowEffect();
                Ally.CurrentDamageLevel += 1;
                break;
            case AllyParam.Hp:
                UIModelState.Instance.SecondDetail.ShowEffect();
                Ally.CurrentHPLevel += 1;
                break;
            case AllyParam.Skill:
                UIModelState.Instance.ThirdDetail.ShowEffect();
                Ally.CurrentSkillLevel += 1;
                break;
        }
        ItemsDataBase.Instance.upgradeAllyLevel(Ally, equipmentUpdateCallback);
        Refresh();
        ReddotManager.Instance.RefreshWarehouseDots();

        UIManager.Instance.WarehouseViewPage.NeedRefreshDot = true;

        ui.modelsSlider.RefreshReddot();
    }

    /// <summary>
    /// The ally is marked bought before Refresh so the upgrade controls appear. base.OnPurchase
    /// runs last to switch the button from purchase to equip and refresh cups.
    /// </summary>
    protected override void OnPurchase()
    {
        Ally.IsPurchased = true;
        ItemsDataBase.Instance.updatePurchasedAlly(Ally, equipmentUpdateCallback);

        MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Ally, 1);
        Refresh();
        ui.modelsSlider.RefreshReddot();

        belranex.UI.UIDropDown.ShowGetNewAlly(Ally);

        base.OnPurchase();
    }
    /// <summary>
    /// Does nothing at the top level, where NextLevelFragments is 0. Otherwise the cost is
    /// subtracted: 12 fragments against a cost of 10 leaves 2 and raises the advance level by one.
    /// </summary>
    protected override void OnAdvance()
    {
        if (Ally.NextLevelFragments > 0)
        {
            if (Ally.CurrentFragments >= Ally.NextLevelFragments)
            {
                UIModelState.Instance.OnAdvance();
                Ally.CurrentFragments -= Ally.NextLevelFragments;
                Ally.CurrentAdvancedLevel += 1;
                ItemsDataBase.Instance.equipmentEnhancement(Ally, (int)ItemTypes.Ally, equipmentUpdateCallback);
                ReddotManager.Instance.RefreshWarehouseDots();

                UIManager.Instance.WarehouseViewPage.NeedRefreshDot = true;
                Refresh();

                ui.modelsSlider.RefreshReddot();
            }
            else
            {
                notEnoughFragment();
            }
        }
    }
    #endregion


    #region Equipped
    public override void Equip(bool isEquiped, AllySlot slot = AllySlot.Null)
    {
        // Parsed as (IdxEquiped == 0) == isEquiped, so it acts only when equipping an unequipped
        // ally or unequipping an equipped one. The slot index returned by the database is
        // persisted for begin.
        if (Ally.IdxEquiped == 0 == isEquiped)
        {
            lastEquipedIdx = ItemsDataBase.Instance.Equip(Ally, isEquiped, slot);
            ItemsDataBase.Instance.updateEquippedItem(Ally, (int)ItemTypes.Ally, equipmentUpdateCallback);

            Refresh();
            if (isEquiped)
                enableEquipedButton();
            else
                ui.EnableButton(3);
        }
    }

    protected override bool IsEquiped()
    {
        return Ally.IdxEquiped != 0;
    }

    protected override bool IsPurchased()
    {
        return Ally.IsPurchased;
    }

    #endregion

    #region IUnityState Members

    /// <summary>
    /// Unlike the base, base.onInitialized runs inside the play check, so outside play mode neither
    /// the UI nor the ally list is loaded.
    /// </summary>
    public override void onInitialized()
    {
        if (Application.isPlaying)
        {
            base.onInitialized();

            _allies = ItemsDataBase.Instance.GetAllAllies();
        }

    }

    private AllyModel[] _allies;

    private bool _isLocked;

    public override void begin()
    {
        UIModelState.Instance.CurrentModelState = this;
        // Priority: the manager's explicit selection, then the persisted last-equipped slot, then
        // the first non-empty equipped slot, else 0.
        if (ModelStateManager.Instance.selIndex >= 0)
        {
            index = ModelStateManager.Instance.selIndex;
        }
        else if (lastEquipedIdx != 0)
        {
            // The stored slot is one-based, hence the minus one. If that ally is not in _allies,
            // IndexOf returns -1 and base.begin clamps it to 0.
            index = Array.IndexOf(_allies, ItemsDataBase.Instance.GetEquipedAllies()[lastEquipedIdx - 1]);
        }
        else
        {
            int firstAlly = -1;
            AllyModel[] allies = ItemsDataBase.Instance.GetEquipedAllies();
            for (int i = 0; i < allies.Length; i++)
            {
                if (allies[i] != null)
                {
                    firstAlly = i;
                    break;
                }
            }
            index = firstAlly == -1 ? 0 : Array.IndexOf(_allies, ItemsDataBase.Instance.GetEquipedAllies()[firstAlly]);
        }
        // Must run after index is chosen, since it clamps index and calls Show.
        base.begin();
    }

    /// <summary>
    /// Stored in xDataPrefs so it is kept when the game closes.
    /// </summary>
    int lastEquipedIdx
    {
        // Zero means no slot is recorded; begin reads any other value as a one-based slot in the
        // equipped list.
        get
        {
            return xDataPrefs.Get<int>("LastEquipedIdx");
        }
        set
        {
            xDataPrefs.Set("LastEquipedIdx", value);
        }
    }

    protected override void enableEquipedButton()
    {
        // Allies use button 2 for the equipped state, where the base uses -1.
        ui.EnableButton(2);
    }

    public override void RefreshModelView()
    {
        // Rebuilds the ally's panels from its current data without rebuilding the 3D model.
        Refresh();
    }
    #endregion
}
