/*
 * Runs the shop page's account-related actions. It reads the saved account list from PlayerPrefs
 * as JSON and keeps the first entry, whose id decides the sync label and what a sync tap does.
 * With a positive id, a sync snapshots all guns, allies and armors from ItemsDataBase into upload
 * objects and sends them through NetManager, behind a waiting mask that uploadUserDataCallback
 * ends. Without one, the sync page opens instead. It also handles the redeem-code form through
 * PluginController, and on show it may open the first-purchase popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belranex.UI;
using UnityEngine;
using Assets._Assets_.Scripts.Server;
using LitJson;

public class IAPViewPage : BasePrimaryViewPage
{
	public UIGrid iapGrid;
	public GameObject RedeemGroup;
	public UIInput CodeInput;
	public UILabel SyncLabel;

	/// <summary>
	/// First account from the saved list, or null when the list is empty. Set in Awake and again by
	/// refreshSyncButton; onClickUpload reads its id.
	/// </summary>
	private Account currentAccount;

	public IAPViewPage()
	{
		
	}

	void Awake()
	{
		string accountData = PlayerPrefs.GetString("Account");
		if (accountData != null)
		{
			// The stored value is a JSON array of accounts; only the first one is kept.
			currentAccount = JsonMapper.ToObject<List<Account>>(accountData)?.FirstOrDefault();
		}
	}

	/// <summary>
	/// Re-reads the saved account so the label reflects a login made since Awake. An id above zero
	/// shows the backup label; anything else shows the login label.
	/// </summary>
	public void refreshSyncButton() {
		string accountData = PlayerPrefs.GetString("Account");
		if (accountData != null)
		{
			currentAccount = JsonMapper.ToObject<List<Account>>(accountData)?.FirstOrDefault();
			if (currentAccount != null && currentAccount.id > 0)
			{
				SyncLabel.text = Localization.Get("btn-sync-backup");
			} else {
				SyncLabel.text = Localization.Get("btn-sync-login");
			}
		}
	}

	public override void OnShow ()
	{
		base.OnShow();

		// The flag is consumed once. Arriving from FirstIAPPopup clears it and skips the popup;
		// otherwise a FirstPayTag of 0 opens the first-purchase page over this one.
		if (FirstIAPPopup.FirstIAPPopupToIAPViewPage)
		{
			FirstIAPPopup.FirstIAPPopupToIAPViewPage = false;
		}else if (GameManager.FirstPayTag == 0)
		{
			UIManager.Instance.FirstIAPViewPage.SetView(false);
			UIManager.Instance.OpenPopPage(UIManager.Instance.FirstIAPViewPage);
		}
		
		// Uses the account cached by Awake or the last refreshSyncButton, not a fresh read.
		if (currentAccount != null && currentAccount.id > 0)
		{
			SyncLabel.text = Localization.Get("btn-sync-backup");
		} else {
			SyncLabel.text = Localization.Get("btn-sync-login");
		}
	}

	void showIapItems() {
		RemoveAllIapItems();
    	
    	for (int i = 0; i < 15; i++) {
        	AddIapItem();
		}
		
		iapGrid.Reposition();
		iapGrid.GetComponent<UIScrollView>().ResetPosition();
    }

    void RemoveAllIapItems()
    {
        // Detaching a child while enumerating the transform can skip siblings, so the outer loop
        // repeats until the grid has no children left.
        while(iapGrid.transform.childCount > 0)
        {
            foreach (Transform child in iapGrid.transform) 
            {
                child.SetParent(null);
                UIPrefabPoolManager.Despawn(child.gameObject);
            }
        }
    }

    void AddIapItem()
    {
        GameObject obj = UIPrefabPoolManager.Spawn("IapItem");
        
        obj.transform.SetParent(iapGrid.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
    }

    public void OnBtnBackClick ()
	{
		MaskEnd();
	}
	
	public void OnSpecialRightClick ()
	{
		UIManager.Instance.TranslatePage(this, UIManager.Instance.IapDetailPage);
	}

	public void OnSyncBtnClick()
	{
		// A positive id counts as logged in and uploads straight away; otherwise the sync page
		// opens with no data.
		if (currentAccount != null && currentAccount.id > 0)
		{
			onClickUpload();
		} else {
			UIManager.Instance.OpenPopPage(UIManager.Instance.SyncViewPage);
			UIManager.Instance.SyncViewPage.refreshView(null);
		}
		
	}

	public void OnRedeemCodeClick ()
	{
		RedeemGroup.SetActive(true);
		CodeInput.value = string.Empty;
	}

	public void DoRedeemCode()
	{
        // Blank input shows a message and sends nothing.
        if (CodeInput.value == null || CodeInput.value.Equals(string.Empty))
        {
            UIPopup.ShowMessage( Localization.Get("msg-emptycode") );
            return;
		}

        // The indicator started here is stopped by both the success and the failure callback.
        UIPopup.StartActivityIndicator("msg-processing");

        PluginController.Instance.RedeemCode(CodeInput.value, delegate(string code, Batch.Offer offer) {
            RedeemGroup.SetActive(false);
            UIPopup.StopActivityIndicator();
            DEBUG.LogWithTag("Batch", "Redeem code success in shop: " + code);
            string text = BatchManager.GenerateMessage(offer);
            if (!string.IsNullOrEmpty(text))
            {
                UIPopup.ShowMessage( text );
            }
		}, delegate(string code, Batch.FailReason reason, Batch.CodeErrorInfo infos) {
            RedeemGroup.SetActive(false);
            UIPopup.StopActivityIndicator();
            // When the plugin supplies a code error type, it is preferred over the general reason
            // as the localization key.
            string key = (infos != null) ? infos.Type.ToString() : reason.ToString();
            UIPopup.ShowMessage( Localization.Get(key) );
		});
    }

	public void CloseRedeemCode()
	{
		RedeemGroup.SetActive(false);
	}

	void MaskEnd()
	{
		UIManager.Instance.SetMaskClickFalse();
	}
	
	/// <summary>
	/// Relies on currentAccount being non-null, which OnSyncBtnClick checks before calling. Each of
	/// the four loops copies one model type's id, ownership, equip state, levels and fragments into
	/// its upload type.
	/// </summary>
	public void onClickUpload () {

		GunModel[] primaryAllGuns = ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.PrimaryWeapon);

		List<UploadGun> primaryGunList=new List<UploadGun>();
		for(int i = 0; i < primaryAllGuns.Length; i ++)
		{
			UploadGun item=new UploadGun();
			
			item.gunKey = primaryAllGuns[i].ID;
			item.isPurchased = primaryAllGuns[i].IsPurchased;
			item.isEquiped = primaryAllGuns[i].IsEquiped;
			item.damageLevel = primaryAllGuns[i].CurrentDamageLevel;
			item.reloadDurationLevel = primaryAllGuns[i].CurrentReloadDurationLevel;
			item.criticalRatingLevel = primaryAllGuns[i].CurrentCriticalRatingLevel;
			item.spreadLevel = primaryAllGuns[i].CurrentSpreadLevel;
			item.advancedLevel = primaryAllGuns[i].CurrentAdvancedLevel;
			item.fragments = primaryAllGuns[i].CurrentFragments;

			primaryGunList.Add(item);
		}
		
		GunModel[] secondaryAllGuns = ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.SecondaryWeapon);

		List<UploadGun> secondaryGunList=new List<UploadGun>();
		for(int i = 0; i < secondaryAllGuns.Length; i ++)
		{
			UploadGun item=new UploadGun();
			
			item.gunKey = secondaryAllGuns[i].ID;
			item.isPurchased = secondaryAllGuns[i].IsPurchased;
			item.isEquiped = secondaryAllGuns[i].IsEquiped;
			item.damageLevel = secondaryAllGuns[i].CurrentDamageLevel;
			item.reloadDurationLevel = secondaryAllGuns[i].CurrentReloadDurationLevel;
			item.criticalRatingLevel = secondaryAllGuns[i].CurrentCriticalRatingLevel;
			item.spreadLevel = secondaryAllGuns[i].CurrentSpreadLevel;
			item.advancedLevel = secondaryAllGuns[i].CurrentAdvancedLevel;
			item.fragments = secondaryAllGuns[i].CurrentFragments;
			
			secondaryGunList.Add(item);
		}

		AllyModel[] allAllies = ItemsDataBase.Instance.GetAllAllies();

		List<UploadAlly> allyList=new List<UploadAlly>();
		for(int i = 0; i < allAllies.Length; i ++)
		{
			UploadAlly item=new UploadAlly();
			
			item.allyKey = allAllies[i].ID;
			item.isPurchased = allAllies[i].IsPurchased;
			item.idxEquiped = allAllies[i].IdxEquiped;
			item.skillLevel = allAllies[i].CurrentSkillLevel;
			item.hpLevel = allAllies[i].CurrentHPLevel;
			item.damageLevel = allAllies[i].CurrentDamageLevel;
			item.advancedLevel = allAllies[i].CurrentAdvancedLevel;
			item.fragments = allAllies[i].CurrentFragments;
			
			allyList.Add(item);
		}

		ArmorModel[] allArmors = ItemsDataBase.Instance.GetAllArmors();

		List<UploadArmor> armorList=new List<UploadArmor>();
		for(int i = 0; i < allArmors.Length; i ++)
		{
			UploadArmor item=new UploadArmor();
			
			item.armorKey = allArmors[i].ID;
			item.isPurchased = allArmors[i].IsPurchased;
			item.isEquiped = allArmors[i].IsEquiped;
			item.playerHPLevel = allArmors[i].CurrentPlayerHPLevel;
			item.armorHPLevel = allArmors[i].CurrentArmorHPLevel;
			item.skillLevel = allArmors[i].CurrentSkillLevel;
			
			armorList.Add(item);
		}

		UploadData uploadData = new UploadData();
		uploadData.primaryGuns = primaryGunList;
        uploadData.secondaryGuns = secondaryGunList;
		uploadData.allys = allyList;
		uploadData.armors = armorList;
		// WaitingBegin is paired with the WaitingEnd at the top of uploadUserDataCallback.
		UIManager.Instance.WaitingBegin();
		NetManager.Instance.uploadAccountData(currentAccount.id.ToString(), uploadData, uploadUserDataCallback);
	}

	public void uploadUserDataCallback(WWW www) {
		UIManager.Instance.WaitingEnd();
		// A network error is only logged, and a status other than 1 shows nothing either, so in
		// both cases the user gets no message.
		if (www.error != null) {
			DEBUG.Log("Upload data error is :" + www.error);
		}
		else {
			ResponseObj response = (ResponseObj)JsonMapper.ToObject<ResponseObj>(www.text);
			if (response.status == 1)
			{
				string content = response.content;
				// Content given as the text "null" counts as a failed backup, just like missing
				// content.
				if (content != null && !content.Equals("null"))
				{
					belranex.UI.UIPopup.ShowMessage("msg-sync-backup-ok", null);
				} else {
					belranex.UI.UIPopup.ShowMessage("msg-sync-backup-fail", null);
				}
			}
		}
	}
}
