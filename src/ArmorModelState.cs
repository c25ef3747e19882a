/*
 * Drives the warehouse model view for armor: the armor list is loaded on initialization, begin
 * picks the starting index, Draw places the selected armor's prefab under the shared model root,
 * and Refresh fills every detail panel from the current ArmorModel. Upgrade stores the chosen stat
 * in _currentUpgradeParam before starting a cash purchase with OnUpgrade as its callback, so
 * OnUpgrade reads that field later to know which level to raise. Upgrades, purchases and advances
 * each save through ItemsDataBase, then call Refresh and update red dots. Upgrades and purchases
 * then offer to equip the armor if it is not already equipped.
 */
using UnityEngine;
using DG.Tweening;

public class ArmorModelState : AbstractModelState {
    /// <summary>
    /// Values match the buttonId passed to Upgrade. Advance is 4, so an id of 3 maps to no member
    /// and falls to the default case, which does nothing.
    /// </summary>
    public enum ArmorParam {
        ArmorHp,
        PlayerHp,
        SpecialEffect,
        Advance = 4
    }

    /// <summary>
    /// Written by Upgrade before the purchase starts and read afterwards by OnUpgrade. It keeps the
    /// last chosen value between calls.
    /// </summary>
    private ArmorModelState.ArmorParam _currentUpgradeParam = ArmorModelState.ArmorParam.ArmorHp;

    /// <summary>
    /// Yields null when the current item is not an ArmorModel, because of the as cast.
    /// </summary>
    private ArmorModel Armor => Current as ArmorModel;

    protected override ItemTypes type => ItemTypes.Armor;

    protected override int Amount => this._armors.Length;

    /// <summary>
    /// No bounds check here, so index must be a valid position in _armors before anything reads
    /// Current.
    /// </summary>
    protected override BaseItemModel Current => this._armors[index];

    private bool _isLocked;

    private ArmorModel[] _armors;

    /// <summary>
    /// If the prefab at the setting's path does not load, CurrentModel stays null and nothing is
    /// parented or placed. Otherwise the model gets uniform scale from Armor.Scale, a fixed offset,
    /// and a 180 degree turn about Y.
    /// </summary>
    protected override void Draw() {
        GameObject original = Resources.Load<GameObject>(Armor.Setting.PrefabPath);
        CurrentModel = original == null ? null : GameObjectUtils.Instantiate(original).transform;
        if (CurrentModel == null) {
            return;
        }
        CurrentModel.SetParent(goModel.transform);
        CurrentModel.localScale = Vector3.one * Armor.Scale;
        CurrentModel.localPosition = new Vector3(-200f, -160f, 0f);
        CurrentModel.localRotation = Quaternion.Euler(Vector3.up * 180f);
    }

    /// <summary>
    /// The drawn model is moved onto the UI model layer before base.OnShow runs.
    /// </summary>
    protected override void OnShow() {
        if (CurrentModel) {
            Layer.Set(CurrentModel.gameObject, UIMapState.UIModelLayer);
        }
        base.OnShow();
    }

    protected override void OnHide() {
        base.OnHide();
        NGUIExtension._TweenAlpha(ui.lblUnlockLevel.parent, false, 0.25f);
        NGUIExtension._TweenAlpha(ui.markEuipped, false, 0.25f);
    }

    /// <summary>
    /// An armor is locked only while the player's level is below its unlock level and it is not
    /// purchased, so a purchased armor is never locked.
    /// </summary>
    protected override void Refresh() {
        base.Refresh();
        _isLocked = (GameManager.PlayerLevel < Armor.UnlockLevel && !Armor.IsPurchased);

        ui.lblUnlockLevel.text = Localization.Format("lb-Lv", Armor.UnlockLevel);
        NGUIExtension._TweenAlpha(ui.lblUnlockLevel.parent, _isLocked, 0.25f);

        ui.FirstDetail.gameObject.SetActive(false);
        // Since locked already implies not purchased, this test reduces to not purchased: upgrade
        // buttons and value labels show only for owned armor.
        if (_isLocked || !Armor.IsPurchased) {
            
            NGUIExtension._TweenAlpha(ui.FirstDetail.UpgradeBtn, false, 0.25f);
            NGUIExtension._TweenAlpha(ui.FirstDetail.UpgradeValueLbl, false, 0.25f);
            NGUIExtension._TweenAlpha(ui.SecondDetail.UpgradeBtn, false, 0.25f);
            NGUIExtension._TweenAlpha(ui.SecondDetail.UpgradeValueLbl, false, 0.25f);
            NGUIExtension._TweenAlpha(ui.ThirdDetail.UpgradeBtn, false, 0.25f);
            NGUIExtension._TweenAlpha(ui.ThirdDetail.UpgradeValueLbl, false, 0.25f);
        }
        else {
            NGUIExtension._TweenAlpha(ui.FirstDetail.UpgradeBtn, true, 0.25f);
            NGUIExtension._TweenAlpha(ui.FirstDetail.UpgradeValueLbl, true, 0.25f);
            NGUIExtension._TweenAlpha(ui.SecondDetail.UpgradeBtn, true, 0.25f);
            NGUIExtension._TweenAlpha(ui.SecondDetail.UpgradeValueLbl, true, 0.25f);
            NGUIExtension._TweenAlpha(ui.ThirdDetail.UpgradeBtn, true, 0.25f);
            NGUIExtension._TweenAlpha(ui.ThirdDetail.UpgradeValueLbl, true, 0.25f);

            // The dot shows only at level exactly 1 while the player level is higher. For example,
            // level 1 with player level 5 shows it, but level 2 does not. The skill detail never
            // shows one.
            ui.FirstDetail.SetReddot(Armor.CurrentArmorHPLevel == 1 && Armor.CurrentArmorHPLevel < GameManager.PlayerLevel);
            ui.SecondDetail.SetReddot(Armor.CurrentPlayerHPLevel == 1 && Armor.CurrentPlayerHPLevel < GameManager.PlayerLevel);
            ui.ThirdDetail.SetReddot(false);
        }

        NGUIExtension._TweenAlpha(ui.Evaluation.parent, false, 0.25f);
        NGUIExtension._TweenAlpha(ui.Stars, true, 0.25f);
        // Each star up to the advanced level is opaque and the rest are hidden. With level 2 and
        // five stars, stars 0 and 1 show and 2 to 4 are hidden.
        for (int i = 0; i < ui.AdvancedStars.Length; i++) {
            ui.AdvancedStars[i].alpha = i < Armor.CurrentAdvancedLevel ? 1 : 0;
        }

        // The lookup can fail, so btn is checked before each use below.
        var btn = ui.FragmentsProgress.transform.FindChild("Button");
        // A positive NextLevelFragments means more advancing is possible. For 3 of 10 fragments
        // the label reads "3/10" and the bar is set to 0.3; the float cast keeps that ratio from
        // becoming integer 0.
        if (Armor.NextLevelFragments > 0) {
            ui.FragmentsLbl.text = Armor.CurrentFragments + "/" + Armor.NextLevelFragments;
            ui.FragmentsProgress.value = (float)Armor.CurrentFragments / Armor.NextLevelFragments;
            var lbl = ui.AdvancedBtnLbl.GetComponent<UILocalize>();
            // Turning the UILocalize off and on makes it apply its localized text again, replacing
            // a "MAX" left on the label by an earlier item.
            lbl.enabled = false;
            lbl.enabled = true;
            if (btn)
                btn.gameObject.SetActive(true);

            // The page red dot shows once enough fragments are held to advance.
            ui.SetReddot(Armor.CurrentFragments >= Armor.NextLevelFragments);
        }
        else {
            ui.FragmentsLbl.text = string.Empty;
            ui.FragmentsProgress.value = 1f;
            ui.AdvancedBtnLbl.text = "MAX";
            if (btn)
                btn.gameObject.SetActive(false);

            ui.SetReddot(false);
        }

        // The gain column is next-level value minus current value. HP values and prices use N0
        // group separators.
        ui.FirstDetail.SetDetail(Armor.CurrentArmorHPLevel.ToString(), Armor.CurrentArmorHP.ToString("N0"), (Armor.NextLevelArmorHP - Armor.CurrentArmorHP).ToString("N0"), Armor.CurrentArmorHPUpgradePrice.ToString("N0"), 0, string.Empty);
        ui.SecondDetail.SetDetail(Armor.CurrentPlayerHPLevel.ToString(), Armor.CurrentPlayerHP.ToString("N0"), (Armor.NextLevelPlayerHP - Armor.CurrentPlayerHP).ToString("N0"), Armor.CurrentPlayerHPUpgradePrice.ToString("N0"), 0, string.Empty);
        // Skill values are shown without N0 formatting. SkillType 2 passes 2 and any other type
        // passes 1, together with the skill description.
        ui.ThirdDetail.SetDetail(Armor.CurrentSkillLevel.ToString(), Armor.CurrentSKill.ToString(), (Armor.NextLevelSkill - Armor.CurrentSKill).ToString(), Armor.CurrentSkillUpgradePrice.ToString("N0"), (Armor.Setting.SkillType != 2) ? 1 : 2, Armor.Setting.SkillDesc);
        
        NGUIExtension._TweenAlpha(ui.markEuipped, Armor.IsEquiped, 0.25f);

        // Sent only after all panels and marks have been set.
        UIRoot.Broadcast("OnManualTrigger");
    }

    /// <summary>
    /// Opens the fragment page for the current model and fills its first detail row with the
    /// current and next-level armor HP.
    /// </summary>
    public override void ShowFragmentView() {
        UIManager.Instance.OpenPopPage(UIManager.Instance.FragmentViewPage);
        FragmentViewPage.Instance.ModelToView(Current);
        FragmentViewPage.Instance.DetailCompos[0].SetDetail(Armor.CurrentArmorHP.ToString("N0"), Armor.NextLevelArmorHP.ToString("N0"));
    }

    /// <summary>
    /// Each stat below MaxUpgradeLevel starts a cash purchase; at the cap highestLevel runs
    /// instead. Advance costs no cash and goes straight to OnAdvance, which checks fragments
    /// itself.
    /// </summary>
    public override void Upgrade(int buttonId) {
        _currentUpgradeParam = (ArmorModelState.ArmorParam)buttonId;
        switch (_currentUpgradeParam) {
           case ArmorModelState.ArmorParam.ArmorHp:
                if (Armor.CurrentArmorHPLevel < Armor.MaxUpgradeLevel) {
                    // OnUpgrade runs as the purchase callback and relies on _currentUpgradeParam
                    // still holding this choice.
                    GameManager.PurchaseActionWithCash(Armor.CurrentArmorHPUpgradePrice, OnUpgrade);
                } else {
                    highestLevel();
                }
                break;
            case ArmorModelState.ArmorParam.PlayerHp:
                if (Armor.CurrentPlayerHPLevel < Armor.MaxUpgradeLevel) {
                    GameManager.PurchaseActionWithCash(Armor.CurrentPlayerHPUpgradePrice, OnUpgrade);
                } else {
                    highestLevel();
                }
                break;
            case ArmorModelState.ArmorParam.SpecialEffect:
                if (Armor.CurrentSkillLevel < Armor.MaxUpgradeLevel) {
                    GameManager.PurchaseActionWithCash(Armor.CurrentSkillUpgradePrice, OnUpgrade);
                } else {
                    highestLevel();
                }
                break;
            case ArmorModelState.ArmorParam.Advance:
                if (Armor.CurrentAdvancedLevel < Armor.MaxAdvancedLevel) {
                    OnAdvance();
                } else {
                    highestLevel();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the effect and raises the chosen stat by one. Any other value changes no level but
    /// still saves and refreshes. Refresh runs after the level change so the panels show new
    /// values, then the equip prompt appears, then the red dots update.
    /// </summary>
    protected override void OnUpgrade() {
        switch (_currentUpgradeParam) {
            case ArmorModelState.ArmorParam.ArmorHp:
                UIModelState.Instance.FirstDetail.ShowEffect();
                Armor.CurrentArmorHPLevel += 1;
                break;
            case ArmorModelState.ArmorParam.PlayerHp:
                UIModelState.Instance.SecondDetail.ShowEffect();
                Armor.CurrentPlayerHPLevel += 1;
                break;
            case ArmorModelState.ArmorParam.SpecialEffect:
                UIModelState.Instance.ThirdDetail.ShowEffect();
                Armor.CurrentSkillLevel += 1;
                break;
            default:
                break;
        }
        ItemsDataBase.Instance.upgradeArmorLevel(Armor, equipmentUpdateCallback);
        Refresh();
        EquipNow();
        ReddotManager.Instance.RefreshWarehouseDots(false);
        UIManager.Instance.WarehouseViewPage.NeedRefreshDot = true;
        ui.modelsSlider.RefreshReddot();
    }

    /// <summary>
    /// IsPurchased is set before Refresh so the upgrade controls become visible. One Equipment
    /// mission count is recorded, the new-armor drop-down is shown, the equip prompt follows, and
    /// base.OnPurchase runs last.
    /// </summary>
    protected override void OnPurchase() {
        Armor.IsPurchased = true;
        ItemsDataBase.Instance.updatePurchasedArmor(Armor, equipmentUpdateCallback);
        MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Equipment, 1);
        Refresh();
        ui.modelsSlider.RefreshReddot();
        belranex.UI.UIDropDown.ShowGetNewArmor(Armor);
        EquipNow();
        base.OnPurchase();
    }

    /// <summary>
    /// Does nothing when NextLevelFragments is zero or less. With 12 fragments and 10 needed, 2
    /// remain and the advanced level rises by one before saving.
    /// </summary>
    protected override void OnAdvance() {
        if (Armor.NextLevelFragments>0){
			if (Armor.CurrentFragments >= Armor.NextLevelFragments) {
				UIModelState.Instance.OnAdvance();
				Armor.CurrentFragments -= Armor.NextLevelFragments;
				Armor.CurrentAdvancedLevel += 1;
				ItemsDataBase.Instance.equipmentEnhancement(Armor, (int)ItemTypes.Armor, equipmentUpdateCallback);
                ReddotManager.Instance.RefreshWarehouseDots(false);
                UIManager.Instance.WarehouseViewPage.NeedRefreshDot = true;
                Refresh();
                ui.modelsSlider.RefreshReddot();
			}
			else {
				notEnoughFragment();
			}
		}
    }

    /// <summary>
    /// Acts only when the armor's equipped flag differs from isEquiped. It then passes the armor to
    /// ItemsDataBase.Equip, saves it, refreshes and re-enables the equipped button. The slot
    /// argument is not used.
    /// </summary>
    public override void Equip(bool isEquiped, AllySlot slot = AllySlot.Null) {
        if (Armor.IsEquiped != isEquiped) {
            ItemsDataBase.Instance.Equip(Armor);
            ItemsDataBase.Instance.updateEquippedItem(Armor, (int)ItemTypes.Armor, equipmentUpdateCallback);
            Refresh();
            enableEquipedButton();
        }
    }

    /// <summary>
    /// Prompts only for armor that is not equipped. OK equips it, and any other result re-enables
    /// button 1.
    /// </summary>
    protected virtual void EquipNow() {
        if (!Armor.IsEquiped) {
            belranex.UI.UIPopup.ShowCustomized(belranex.UI.UIPopup.Type.EquipNow, "msg-EquipNow", delegate(belranex.UI.UIPopupResult result) {
                if (result == belranex.UI.UIPopupResult.OK) {
                    Equip(true, AllySlot.Null);
                } else {
                    ui.EnableButton(1);
                }
            });
        }
    }

    protected override bool IsEquiped() {
        return Armor.IsEquiped;
    }

    protected override bool IsPurchased() {
        return Armor.IsPurchased;
    }

    /// <summary>
    /// Only in play mode is the armor list loaded; outside it _armors stays unset.
    /// </summary>
    public override void onInitialized() {
        if (Application.isPlaying) {
            base.onInitialized();
            _armors = ItemsDataBase.Instance.GetAllArmors();
        }
    }

    /// <summary>
    /// A pending SpecialGun of armor type chooses the start index and is then handed to
    /// SetSpecialGun. Otherwise the view starts at the equipped armor. IndexOf gives -1 for an item
    /// not found in _armors. index is set before base.begin so the base sees the chosen item.
    /// </summary>
    public override void begin() {
        UIModelState.Instance.CurrentModelState = this;
        if (GameManager.SpecialGun != null && GameManager.SpecialGun.Type == type) {
            index = System.Array.IndexOf(_armors, GameManager.SpecialGun);
            GameManager.SetSpecialGun();
        }
        else {
            index = System.Array.IndexOf(_armors, ItemsDataBase.Instance.GetEquipedArmor());
        }
        base.begin();
    }

    public override void RefreshModelView() {
        Refresh();
    }
}
