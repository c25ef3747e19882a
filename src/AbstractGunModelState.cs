/*
 * Drives the weapon page of the model viewer for one weapon type. It holds the guns of that type,
 * draws the selected gun's prefab, and fills the stat rows, fragment bar and badges from the
 * selected GunModel. begin picks the starting index, either a one-shot special gun or the equipped
 * one, and it relies on onInitialized having loaded guns. Upgrade stores which stat was pressed in
 * currentUpgradeParam and hands OnUpgrade to the cash purchase, so the callback knows which level
 * to raise. Each upgrade, advance, purchase or equip change is saved through ItemsDataBase and
 * followed by Refresh, and upgrades and purchases then offer to equip the gun.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using belranex.UI;
using DG.Tweening;

public abstract class AbstractGunModelState : AbstractModelState
{
		/// <summary>
		/// The values match the button ids passed to Upgrade: 0 Damage, 1 ReloadDuration, 2
		/// CriticalRating, 3 Spread, 4 Advance.
		/// </summary>
		public enum WeaponParam
		{
				Damage,
				ReloadDuration,
				CriticalRating,
				Spread,
				Advance}
		;
    private GunModel[] guns;
    /// <summary>
    /// Upgrade sets this before the purchase call, and OnUpgrade reads it when it runs as the
    /// purchase callback.
    /// </summary>
    private WeaponParam currentUpgradeParam;
    private bool isLocked;
    /// <summary>
    /// Added to the drawn model's local position, which lowers it by 30 units.
    /// </summary>
    private Vector3 offset = new Vector3(0f, -30f, 0f);

    private GunModel Gun
    {
        get { return Current as GunModel; }
    }

    private bool IsLevelMax
    {
        get { return false; }
    }

    /// <summary>
    /// Counts the guns of this type, less one when the slot's promotional gold gun exists but is
    /// not bought. For example, 10 primary guns with the gold AK47 unpurchased give 9. Other types
    /// use the full length.
    /// </summary>
    protected override int Amount
    {
        get
        {
            int amount = guns.Length;
            switch (type)
            {
                case ItemTypes.PrimaryWeapon:
                    var goldAK47 = ItemsDataBase.Instance.GetGunByPName(SaleManager.GetPName(SaleManager.Promotion.GoldAK47));
                    if (goldAK47 != null) {
                        if (!goldAK47.IsPurchased) {
                            amount = amount - 1;
                        }
                    }
                    break;
                case ItemTypes.SecondaryWeapon:
                    var goldAWP = ItemsDataBase.Instance.GetGunByPName(SaleManager.GetPName(SaleManager.Promotion.GoldAWP));
                    if (goldAWP != null) {
                        if (!goldAWP.IsPurchased) {
                            amount = amount - 1;
                        }
                    }
                    break;
            }
            return amount;
        }
    }

    protected override BaseItemModel Current
    {
        get { return guns[index]; }
    }

    /// <summary>
    /// Loads the gun prefab from its resource path; when the prefab is missing, CurrentModel
    /// becomes null and nothing is placed. The model is parented under goModel, scaled by Gun.Scale
    /// and placed at (-200, -30, 0) locally. Its first child is centred and turned -90 degrees
    /// about Y.
    /// </summary>
    protected override void Draw()
    {
				var prefab = Resources.Load<GameObject>(Gun.Setting.PrefabPath);
				CurrentModel = prefab ? GameObjectUtils.Instantiate(prefab).transform : null;

				if (CurrentModel) {
						var parent = CurrentModel.transform;
						parent.SetParent (goModel.transform);
						parent.localScale = Vector3.one * Gun.Scale;
						parent.localPosition = new Vector3 (-200, 0, 0);
						parent.localPosition += offset;

						var child = parent.GetChild (0);
						child.localPosition = Vector3.zero;
						child.localRotation = Quaternion.Euler (Vector3.down * 90);
				}
    }

    protected override void OnShow()
    {
        if (CurrentModel)
        {
            // Puts the model on the UI model layer before the base show runs.
            Layer.Set(CurrentModel.gameObject, UIMapState.UIModelLayer);
        }
        base.OnShow();
    }

    protected override void OnHide()
    {
				base.OnHide();
        ui.lblUnlockLevel.parent._TweenAlpha(false);
				ui.markEuipped._TweenAlpha(false);
    }

    protected override void Refresh()
    {
				base.Refresh();
        // A gun is locked when the player level is below its unlock level and it is not bought, so
        // a bought gun is never locked whatever the level. The level label fades in only when the
        // gun is locked.
        isLocked = GameManager.PlayerLevel < Gun.UnlockLevel && Gun.IsPurchased == false;
        ui.lblUnlockLevel.text = Localization.Format("lb-Lv", Gun.UnlockLevel);
        ui.lblUnlockLevel.parent._TweenAlpha(isLocked);

				ui.FirstDetail.gameObject.SetActive( true );

				// The four upgrade buttons and their deltas show only for a bought gun. Each red
				// dot shows only while that stat is at level 1 and the player level is above 1.
				if (isLocked || Gun.IsPurchased == false)
				{
						ui.FirstDetail.UpgradeBtn._TweenAlpha( false );
						ui.FirstDetail.UpgradeValueLbl._TweenAlpha( false );
						ui.SecondDetail.UpgradeBtn._TweenAlpha( false );
						ui.SecondDetail.UpgradeValueLbl._TweenAlpha( false );
						ui.ThirdDetail.UpgradeBtn._TweenAlpha( false );
						ui.ThirdDetail.UpgradeValueLbl._TweenAlpha( false );
						ui.FourthDetail.UpgradeBtn._TweenAlpha( false );
						ui.FourthDetail.UpgradeValueLbl._TweenAlpha( false );
				}
				else
				{
						ui.FirstDetail.UpgradeBtn._TweenAlpha( true );
						ui.FirstDetail.UpgradeValueLbl._TweenAlpha( true );
						ui.SecondDetail.UpgradeBtn._TweenAlpha( true );
						ui.SecondDetail.UpgradeValueLbl._TweenAlpha( true );
						ui.ThirdDetail.UpgradeBtn._TweenAlpha( true );
						ui.ThirdDetail.UpgradeValueLbl._TweenAlpha( true );
						ui.FourthDetail.UpgradeBtn._TweenAlpha( true );
						ui.FourthDetail.UpgradeValueLbl._TweenAlpha( true );

						ui.FirstDetail.SetReddot(Gun.CurrentDamageLevel == 1 && Gun.CurrentDamageLevel < GameManager.PlayerLevel);
						ui.SecondDetail.SetReddot(Gun.CurrentReloadDurationLevel == 1 && Gun.CurrentReloadDurationLevel < GameManager.PlayerLevel);
						ui.ThirdDetail.SetReddot(Gun.CurrentCriticalRatingLevel == 1 && Gun.CurrentCriticalRatingLevel < GameManager.PlayerLevel);
						ui.FourthDetail.SetReddot(Gun.CurrentSpreadLevel == 1 && Gun.CurrentSpreadLevel < GameManager.PlayerLevel);
				}
				ui.Evaluation.text = Gun.DPS.ToString("N0");
				ui.Evaluation.parent._TweenAlpha( true );
				ui.Ammo.text = Gun.Ammo.ToString("N0");
				ui.Ammo.parent._TweenAlpha( true );
				ui.Stars._TweenAlpha( true );

				// Lights one star per advanced level: with CurrentAdvancedLevel 2, stars 0 and 1
				// are visible and the rest are hidden.
				for (var i = 0; i < ui.AdvancedStars.Length; i++)
				{
						ui.AdvancedStars[i].alpha = i >= Gun.CurrentAdvancedLevel ? 0 : 1;
				}

				var btn = ui.FragmentsProgress.transform.FindChild("Button");
				// A positive NextLevelFragments means another advance exists. For example, 12 of
				// 30 fragments gives the text "12/30" and a bar value of 0.4, and the red dot
				// appears once enough fragments are held.
				if (Gun.NextLevelFragments > 0)
				{
						ui.FragmentsLbl.text = Gun.CurrentFragments + "/" + Gun.NextLevelFragments;
						ui.FragmentsProgress.value = (float)Gun.CurrentFragments / Gun.NextLevelFragments;
						var localize = ui.AdvancedBtnLbl.GetComponent<UILocalize>();
						// Disabling and re-enabling UILocalize makes it set the button text again,
						// replacing a "MAX" left from a fully advanced gun.
						localize.enabled = false;
						localize.enabled = true;
						if (btn) {
								btn.gameObject.SetActive (true);
						}

						ui.SetReddot(Gun.CurrentFragments >= Gun.NextLevelFragments);
				}
				else
				{
						// With no next advance the bar is full, the label reads MAX and the
						// advance button is hidden.
						ui.FragmentsLbl.text = string.Empty;
						ui.FragmentsProgress.value = 1;
						ui.AdvancedBtnLbl.text = "MAX";
						if (btn) {
								btn.gameObject.SetActive (false);
						}
						
						ui.SetReddot(false);
				}
        // Each row shows the level, the current value, the gain of the next level and its price.
        // Damage is truncated to whole numbers, reload and critical use two decimals, and critical
        // is passed as type 1 so it renders as a percentage.
        ui.FirstDetail.SetDetail(Gun.CurrentDamageLevel.ToString(),
								((int)Gun.CurrentDamage).ToString("N0"),
								((int)(Gun.NextLevelDamage - Gun.CurrentDamage)).ToString("N0"),
										Gun.CurrentDamageUpgradePrice.ToString("N0"));
				ui.SecondDetail.SetDetail(Gun.CurrentReloadDurationLevel.ToString(),
										Gun.CurrentReloadDuration.ToString("F2"),
										(Gun.NextLevelReloadDuration - Gun.CurrentReloadDuration).ToString("F2"),
										Gun.CurrentReloadDurationUpgradePrice.ToString("N0"));
				ui.ThirdDetail.SetDetail(Gun.CurrentCriticalRatingLevel.ToString(), Gun.CurrentCriticalRating.ToString("F2"),
								 		(Gun.NextLevelCriticalRating - Gun.CurrentCriticalRating).ToString("F2"),
										Gun.CurrentCriticalRatingUpgradePrice.ToString("N0"), 
										1);
				// Spread is shown inverted as 100 divided by spread, so a lower spread reads
				// higher. For example, spread 4 shows 25, and a next-level spread of 2.5 shows a
				// gain of 15.
				ui.FourthDetail.SetDetail(Gun.CurrentSpreadLevel.ToString(),
										((int)(100f / Gun.CurrentSpread)).ToString("N0"),
										((int)(100f / Gun.NextLevelSpread - 100f / Gun.CurrentSpread)).ToString("N0"),
										Gun.CurrentSpreadUpgradePrice.ToString("N0"));

				ui.markEuipped._TweenAlpha(Gun.IsEquiped);
        UIRoot.Broadcast("OnManualTrigger");
        
    }

    /// <summary>
    /// Opens the fragment popup for the current gun and fills its first detail row with the present
    /// DPS and the DPS after the next advance.
    /// </summary>
    public override void ShowFragmentView()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.FragmentViewPage);
        FragmentViewPage.Instance.ModelToView(Current);
        //Next DPS
        FragmentViewPage.Instance.DetailCompos[0].SetDetail(
            Gun.DPS.ToString("N0"),Gun.NextAdvanceLevelDPS.ToString("N0"));
    }

    private void refreshWeaponDetails()
    {
        float damage = 0f, reloadDuration = 0f, criticalRating = 0f, spread = 0f, damage2 = 0f, reloadDuration2 = 0f, criticalRating2 = 0f, spread2 = 0f;
        GameManager.MaxMinValueOfWeapon(Gun.Type, ref damage, ref reloadDuration, ref criticalRating, ref spread, ref damage2, ref reloadDuration2, ref criticalRating2, ref spread2);
    }

    private void refreshAllyAdd()
    {
        List<float> allyNums = new List<float>();
        List<string> allyNames = new List<string>();

        AllyModel[] AllUseModels = ItemsDataBase.Instance.GetEquipedAllies();
        foreach (AllyModel useModel in AllUseModels)
        {
            if (useModel != null)
            {
                allyNames.Add(useModel.EName);
            }
        }
        for (int i = 0; i < allyNames.Count; i++)
        {
            if (i == 0)
            {
            }
            if (i == 1)
            {
            }
        }
        float allyAdd = allyNums.Sum();
        if (allyAdd > 0)
        {
        }
    }
    /// <summary>
    /// For the four stats, a level below MaxUpgradeLevel charges the price through
    /// PurchaseActionWithCash with OnUpgrade as the callback; at the cap highestLevel is called
    /// instead. Advance needs no cash and goes straight to OnAdvance while below MaxAdvancedLevel.
    /// </summary>
    public override void Upgrade(int buttonId)
    {
        currentUpgradeParam = (WeaponParam)buttonId;
        switch (currentUpgradeParam)
        {
            case WeaponParam.Damage:
                if (Gun.CurrentDamageLevel < Gun.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Gun.CurrentDamageUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case WeaponParam.ReloadDuration:
                if (Gun.CurrentReloadDurationLevel < Gun.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Gun.CurrentReloadDurationUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case WeaponParam.CriticalRating:
                if (Gun.CurrentCriticalRatingLevel < Gun.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Gun.CurrentCriticalRatingUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case WeaponParam.Spread:
                if (Gun.CurrentSpreadLevel < Gun.MaxUpgradeLevel)
                {
                    GameManager.PurchaseActionWithCash(Gun.CurrentSpreadUpgradePrice, OnUpgrade);
                }
                else
                {
                    highestLevel();
                }
                break;
            case WeaponParam.Advance:
                if (Gun.CurrentAdvancedLevel < Gun.MaxAdvancedLevel)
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
    /// Raises the level named by currentUpgradeParam and plays that row's effect; Advance has no
    /// case here. The new level is then saved, the view refreshed and the equip prompt offered, and
    /// one daily upgrade mission point is counted.
    /// </summary>
    protected override void OnUpgrade()
    {
        switch (currentUpgradeParam)
        {
            case WeaponParam.Damage:
                UIModelState.Instance.FirstDetail.ShowEffect();
                Gun.CurrentDamageLevel++;
                break;
            case WeaponParam.ReloadDuration:
                UIModelState.Instance.SecondDetail.ShowEffect();
                Gun.CurrentReloadDurationLevel++;
                break;
            case WeaponParam.CriticalRating:
                UIModelState.Instance.ThirdDetail.ShowEffect();
                Gun.CurrentCriticalRatingLevel++;
                break;
            case WeaponParam.Spread:
                UIModelState.Instance.FourthDetail.ShowEffect();
                Gun.CurrentSpreadLevel++;
                break;
        }
        ItemsDataBase.Instance.upgradeGunLevel(Gun, equipmentUpdateCallback);
        Refresh();
        EquipNow();
        // 升级装备
        MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.UpgradeEquipment, 1);
        ui.modelsSlider.RefreshReddot();
    }

    /// <summary>
    /// Marks the gun as bought, saves it, counts a main weapon mission, refreshes the view,
    /// announces the new weapon and offers to equip it, all before the base purchase handling.
    /// </summary>
    protected override void OnPurchase()
    {
        Gun.IsPurchased = true;
        ItemsDataBase.Instance.updatePurchasedGuns(Gun, equipmentUpdateCallback);
        // 获得武器
        MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Weapon, 1);
        Refresh();
        ui.modelsSlider.RefreshReddot();
        UIDropDown.ShowGetNewWeapon(Gun);
        EquipNow(); // 购买摆否自动装备
        base.OnPurchase();
    }

    /// <summary>
    /// Does nothing when no next advance exists. Otherwise the required fragments are spent and the
    /// level raised: 35 held with 30 needed leaves 5 and adds one level. With too few fragments,
    /// notEnoughFragment is called.
    /// </summary>
    protected override void OnAdvance()
    {
        if (Gun.NextLevelFragments > 0)
        {
            if (Gun.CurrentFragments >= Gun.NextLevelFragments)
            {
                UIModelState.Instance.OnAdvance();
                Gun.CurrentFragments -= Gun.NextLevelFragments;
                Gun.CurrentAdvancedLevel++;
                ItemsDataBase.Instance.equipmentEnhancement(Gun, (int)Gun.Type, equipmentUpdateCallback);
                // 升级装备
                MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.UpgradeEquipment, 1);

                Refresh();
                ui.modelsSlider.RefreshReddot();
            }
            else
            {
                notEnoughFragment();
            }
        }
    }

    /// <summary>
    /// Acts only when the requested state differs from the current one. The same
    /// ItemsDataBase.Equip call is made in either direction, and then the equipped slot for this
    /// gun type is saved.
    /// </summary>
    public override void Equip(bool isEquiped, AllySlot slot = AllySlot.Null)
    {
        if (Gun.IsEquiped != isEquiped)
        {
            ItemsDataBase.Instance.Equip(Gun);
            ItemsDataBase.Instance.updateEquippedItem(Gun, (int)Gun.Type, equipmentUpdateCallback);
            Refresh();
            enableEquipedButton();
        }
        
    }

    /// <summary>
    /// Prompts only for a gun that is not yet equipped. Confirming equips it, and any other answer
    /// re-enables UI button 1.
    /// </summary>
    protected virtual void EquipNow()
    {
        if (!Gun.IsEquiped)
        {
            UIPopup.ShowCustomized(UIPopup.Type.EquipNow, "msg-EquipNow", (result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    Equip(true);
                }
                else
                {
                    ui.EnableButton(1);
                }
            });
        }
    }

    protected override bool IsEquiped()
    {
        return Gun.IsEquiped;
    }

    protected override bool IsPurchased()
    {
        return Gun.IsPurchased;
    }

    public override void onInitialized()
    {
				// guns is loaded only in play mode, and Amount, Current and begin all read it.
				if (Application.isPlaying)
				{
        base.onInitialized();
        guns = ItemsDataBase.Instance.GetAllGunsByTypeAndShowcase(type);
    }
		}

    public override void begin()
    {
				// A pending special gun of this type takes priority and is cleared so it is chosen
				// only once. Otherwise the index of this type's equipped gun is used, taken from
				// GetEquipedGuns indexed by the type value.
				if (GameManager.SpecialGun != null && GameManager.SpecialGun.Type == type) {
						index = System.Array.IndexOf (guns, GameManager.SpecialGun);
						GameManager.SetSpecialGun (null);
				} else {
						index = System.Array.IndexOf (guns, ItemsDataBase.Instance.GetEquipedGuns () [(int)type]);
				}
				base.begin ();
		}

    public override void end()
    {
        base.end();
    }

    public override void RefreshModelView()
    {
        Refresh();
    }
}
