/*
 * Drives a cloud backup popup through four mutually exclusive panels: main, login, register and
 * sync. Login and registration both send the user name and the GetMd5_16 form of the password,
 * then expect a code that codeLogin exchanges for an Account. loginCallback keeps that Account in
 * currentAccount, writes it to PlayerPrefs and switches to the sync panel. From there, upload
 * turns every gun, ally and armor in ItemsDataBase into flat Upload* records, and download writes
 * the stored records back onto those models. Every request shows the waiting overlay, and each
 * callback hides it first.
 */
using System;
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using belranex.UI;
using UnityEngine;

public class SyncViewPage : BaseViewPage
{

    public GameObject loginPanel;

    public GameObject registPanel;

    public GameObject mainPanel;

    public GameObject syncPanel;

    public UIInput registName;

    public UIInput registPassword;

    public UIInput loginName;

    public UIInput loginPassword;

    /// <summary>
    /// Set only by loginCallback and cleared by logout; refreshView uses it to choose between the
    /// main and sync panels, and upload and download read its id.
    /// </summary>
    private Account currentAccount;

    private Servergroup currentSelectGroup;

    private bool isTest = false;

    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public int currentStatus = 0;

    public SyncViewPage()
    {
    }

    public void setView()
    {
        string account = PlayerPrefs.GetString("Account");
    }

    /// <summary>
    /// A null account shows the main panel (not logged in); any other account shows the sync panel,
    /// which is where upload and download are reached.
    /// </summary>
    public void refreshView(Account account)
    {
        currentAccount = account;
        if (currentAccount == null)
        {
            GoToMainPanel();
        }
        else
        {
            GoToSyncPanel();
        }
    }

    /// <summary>
    /// Each GoTo method sets all four panels, so exactly one is active afterwards whatever the
    /// previous state was.
    /// </summary>
    public void GoToMainPanel()
    {
        loginPanel.SetActive(false);
        registPanel.SetActive(false);
        mainPanel.SetActive(true);
        syncPanel.SetActive(false);
    }

    public void GoToLoginPanel()
    {
        loginPanel.SetActive(true);
        registPanel.SetActive(false);
        mainPanel.SetActive(false);
        syncPanel.SetActive(false);
    }

    public void GoToRegistPanel()
    {
        loginPanel.SetActive(false);
        registPanel.SetActive(true);
        mainPanel.SetActive(false);
        syncPanel.SetActive(false);
    }

    public void GoToSyncPanel()
    {
        loginPanel.SetActive(false);
        registPanel.SetActive(false);
        mainPanel.SetActive(false);
        syncPanel.SetActive(true);
    }

    /// <summary>
    /// The IAP page's sync button is refreshed before the popup closes, because login state may
    /// have changed while it was open.
    /// </summary>
    public void CloseFrame() {
        UIManager.Instance.IapViewPage.refreshSyncButton();
        UIManager.Instance.ClosePopPage(this);
    }

    /// <summary>
    /// Only the in-memory account is cleared; the copy saved under the "Account" PlayerPrefs key is
    /// left as it is.
    /// </summary>
    public void onLogoutClick()
    {
        currentAccount = null;
        refreshView(currentAccount);
    }

    /// <summary>
    /// Shares codeCallback with commitRegist, so a successful login and a successful registration
    /// both go on to the same codeLogin step.
    /// </summary>
    public void commitLogin()
    {
        string userName = loginName.value;
        string password = loginPassword.value;
        Account account = new Account();
        account.userName = userName;
        account.appName = ServerConstants.appname;
        account.password = StringEncryption.GetMd5_16(password);
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.login(account, codeCallback);
    }

    /// <summary>
    /// Takes a snapshot of local progress, not a diff: every primary gun, secondary gun, ally and
    /// armor is copied, whether or not it was purchased. currentAccount must be set, which holds
    /// when this runs from the sync panel.
    /// </summary>
    public void onClickUpload()
    {
        GunModel[] guns = ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.PrimaryWeapon);
        List<UploadGun> primaryGuns = new List<UploadGun> ();
        for (int i = 0; i < guns.Length; i++)
        {
            UploadGun g = new UploadGun();
            g.gunKey = guns [i].ID;
            g.isPurchased = guns [i].IsPurchased;
            g.isEquiped = guns [i].IsEquiped;
            g.damageLevel = guns [i].CurrentDamageLevel;
            g.reloadDurationLevel = guns [i].CurrentReloadDurationLevel;
            g.criticalRatingLevel = guns [i].CurrentCriticalRatingLevel;
            g.spreadLevel = guns [i].CurrentSpreadLevel;
            g.advancedLevel = guns [i].CurrentAdvancedLevel;
            g.fragments = guns [i].CurrentFragments;
            primaryGuns.Add(g);
        }
        GunModel[] ss = ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.SecondaryWeapon);
        List<UploadGun> secondaryGuns = new List<UploadGun> ();
        for (int i = 0; i < ss.Length; i++)
        {
            UploadGun g = new UploadGun();
            g.gunKey = ss [i].ID;
            g.isPurchased = ss [i].IsPurchased;
            g.isEquiped = ss [i].IsEquiped;
            g.damageLevel = ss [i].CurrentDamageLevel;
            g.reloadDurationLevel = ss [i].CurrentReloadDurationLevel;
            g.criticalRatingLevel = ss [i].CurrentCriticalRatingLevel;
            g.spreadLevel = ss [i].CurrentSpreadLevel;
            g.advancedLevel = ss [i].CurrentAdvancedLevel;
            g.fragments = ss [i].CurrentFragments;
            secondaryGuns.Add(g);
        }
        AllyModel[] alls = ItemsDataBase.Instance.GetAllAllies();
        List<UploadAlly> allys = new List<UploadAlly> ();
        for (int i = 0; i < alls.Length; i++)
        {
            UploadAlly a = new UploadAlly();
            a.allyKey = alls [i].ID;
            a.isPurchased = alls [i].IsPurchased;
            // Allies store an equip index rather than a bool, so the slot the ally was equipped to
            // comes back on restore.
            a.idxEquiped = alls [i].IdxEquiped;
            a.skillLevel = alls [i].CurrentSkillLevel;
            a.hpLevel = alls [i].CurrentHPLevel;
            a.damageLevel = alls [i].CurrentDamageLevel;
            a.advancedLevel = alls [i].CurrentAdvancedLevel;
            a.fragments = alls [i].CurrentFragments;
            allys.Add(a);
        }
        ArmorModel[] ams = ItemsDataBase.Instance.GetAllArmors();
        List<UploadArmor> uploadArmors = new List<UploadArmor> ();
        for (int i = 0; i < ams.Length; i++)
        {
            UploadArmor a = new UploadArmor();
            a.armorKey = ams [i].ID;
            a.isPurchased = ams [i].IsPurchased;
            a.isEquiped = ams [i].IsEquiped;
            a.playerHPLevel = ams [i].CurrentPlayerHPLevel;
            a.armorHPLevel = ams [i].CurrentArmorHPLevel;
            a.skillLevel = ams [i].CurrentSkillLevel;
            uploadArmors.Add(a);
        }
        // The four lists become the JSON payload; downloadUserDataCallback later reads the same
        // field names from UploadData.
        UploadData uploadData = new UploadData();
        uploadData.primaryGuns = primaryGuns;
        uploadData.secondaryGuns = secondaryGuns;
        uploadData.allys = allys;
        uploadData.armors = uploadArmors;
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.uploadAccountData(currentAccount.id.ToString(), uploadData, uploadUserDataCallback);
    }
    
    /// <summary>
    /// The server answers with a UserData wrapper whose data field holds the UploadData JSON as a
    /// string; downloadUserDataCallback decodes both layers.
    /// </summary>
    public void onClickDownload()
    {
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.getAccountData(currentAccount.id.ToString(), downloadUserDataCallback);
    }

    public void commitRegist()
    {
        string userName = registName.value;
        string password = registPassword.value;
        // Only a null name stops the request; an empty name or password is still sent.
        if(userName == null)
            return;
        Account account = new Account();
        account.userName = userName;
        account.appName = ServerConstants.appname;
        account.password = StringEncryption.GetMd5_16(password);
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.userRegist(account, codeCallback);
    }

    /// <summary>
    /// On status 1 the content is a quoted JSON string; the double quotes are removed so the bare
    /// code can be sent to codeLogin. A transport error is only logged, and a status other than 1
    /// does nothing visible.
    /// </summary>
    public void codeCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get code error is :" + www.error);
        }
        else
        {
            string content = www.text;
            ResponseObj obj = JsonMapper.ToObject<ResponseObj>(content);
            if (obj.status == 1)
            {
                string code = obj.content.Replace("\"", string.Empty);
                // The overlay hidden at the top of this method is shown again, because a second
                // request is now in flight.
                UIManager.Instance.WaitingBegin();
                NetManager.Instance.codeLogin(code, loginCallback);
            }
        }
    }

    public void loginCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            // On a transport error the body is still parsed, and a non-success errorCode from it
            // is shown to the user.
            ResponseObj init = JsonMapper.ToObject<ResponseObj>(www.text);
            if (init != null && init.status != 1)
            {
                UIPopup.ShowMessage(init.errorCode, null, null);
            }
        }
        else
        {
            string content = www.text;
            ResponseObj obj = JsonMapper.ToObject<ResponseObj>(content);
            if (obj.status == 1)
            {
                // content is itself JSON for an Account, so it is decoded a second time before the
                // account is stored and the view switches.
                string user = obj.content;
                Account account = JsonMapper.ToObject<Account>(user);
                currentAccount = account;
                SaveAccountPref(account);
                
                refreshView(currentAccount);
                
            } else
            {
                UIPopup.ShowMessage(obj.errorCode, null, null);
            }
        }
    }

    public void uploadUserDataCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("Upload data error is :" + www.error);
        }
        else
        {
            ResponseObj obj = JsonMapper.ToObject<ResponseObj>(www.text);
            if (obj.status == 1)
            {
                string content = obj.content;
                // The server can report success while content is null or the literal text "null",
                // which means nothing was stored; that case gets the failure message.
                if (content != null && !content.Equals("null"))
                {
                    UIPopup.ShowMessage("msg-sync-backup-ok", null, null);
                }
                else {
                    UIPopup.ShowMessage("msg-sync-backup-fail", null, null);
                }
            }
        }
    }

    public void downloadUserDataCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("Upload data error is :" + www.error);
        }else
        {
            ResponseObj obj = JsonMapper.ToObject<ResponseObj>(www.text);
            if (obj.status == 1)
            {
                string content = obj.content;
                // A content of null or the literal "null" means this account has no backup yet, so
                // nothing is restored and the no-data message is shown.
                if (content != null && !content.Equals("null"))
                {
                    // Two decodes are needed: first the UserData wrapper, then its data string as
                    // UploadData.
                    UserData backData = JsonMapper.ToObject<UserData>(content);
                    string uploadstr = backData.data;
                    UploadData uploadData =  JsonMapper.ToObject<UploadData>(uploadstr);
                    saveUserData(uploadData);
                }else
                {
                    UIPopup.ShowMessage("msg-sync-nodata", null, null);
                }
            }
        }
    }

    /// <summary>
    /// Overwrites existing models in place and creates nothing. Items missing from the payload keep
    /// their local state, a null list is skipped, and each key in the payload must match an item
    /// that the GetXByID lookups can find. The success message is shown for any non-null payload,
    /// even one with every list empty.
    /// </summary>
    public void saveUserData(UploadData uploadData)
    {
        if(uploadData != null){
            List<UploadGun> primaryGuns = uploadData.primaryGuns;
            if(primaryGuns != null){
                for(int i=0;i<primaryGuns.Count;i++){
                    GunModel g = ItemsDataBase.Instance.GetGunByID(primaryGuns[i].gunKey);
                    g.IsPurchased = primaryGuns[i].isPurchased;
                    g.IsEquiped = primaryGuns[i].isEquiped;
                    g.CurrentDamageLevel = primaryGuns[i].damageLevel;
                    g.CurrentReloadDurationLevel = primaryGuns[i].reloadDurationLevel;
                    g.CurrentCriticalRatingLevel = primaryGuns[i].criticalRatingLevel;
                    g.CurrentSpreadLevel = primaryGuns[i].spreadLevel;
                    g.CurrentAdvancedLevel = primaryGuns[i].advancedLevel;
                    g.CurrentFragments = primaryGuns[i].fragments;
                }
            }
            List<UploadGun> secondaryGuns = uploadData.secondaryGuns;
            if(secondaryGuns != null){
                for(int i=0;i<secondaryGuns.Count;i++){
                    GunModel g = ItemsDataBase.Instance.GetGunByID(secondaryGuns[i].gunKey);
                    g.IsPurchased = secondaryGuns[i].isPurchased;
                    g.IsEquiped = secondaryGuns[i].isEquiped;
                    g.CurrentDamageLevel = secondaryGuns[i].damageLevel;
                    g.CurrentReloadDurationLevel = secondaryGuns[i].reloadDurationLevel;
                    g.CurrentCriticalRatingLevel = secondaryGuns[i].criticalRatingLevel;
                    g.CurrentSpreadLevel = secondaryGuns[i].spreadLevel;
                    g.CurrentAdvancedLevel = secondaryGuns[i].advancedLevel;
                    g.CurrentFragments = secondaryGuns[i].fragments;
                }
            }
            List<UploadAlly> allys = uploadData.allys;
            if(allys != null)
            {
            for(int i=0;i<allys.Count;i++){
                AllyModel g = ItemsDataBase.Instance.GetAllyByID(allys[i].allyKey);
                g.IsPurchased = allys[i].isPurchased;
                g.IdxEquiped = allys[i].idxEquiped;
                g.CurrentSkillLevel = allys[i].skillLevel;
                g.CurrentHPLevel = allys[i].hpLevel;
                g.CurrentDamageLevel = allys[i].damageLevel;
                g.CurrentAdvancedLevel = allys[i].advancedLevel;
                g.CurrentFragments = allys[i].fragments;
            }
            }
            List<UploadArmor> uploadArmors = uploadData.armors;
            if(uploadArmors != null)
            {
                for(int i=0;i<uploadArmors.Count;i++)
                {
                    ArmorModel g = ItemsDataBase.Instance.GetArmorByID(uploadArmors[i].armorKey);
                    g.IsPurchased = uploadArmors[i].isPurchased;
                    g.IsEquiped = uploadArmors[i].isEquiped;
                    g.CurrentPlayerHPLevel = uploadArmors[i].playerHPLevel;
                    g.CurrentArmorHPLevel = uploadArmors[i].armorHPLevel;
                    g.CurrentSkillLevel = uploadArmors[i].skillLevel;
                }
            }
            UIPopup.ShowMessage ("msg-sync-sync-ok", null, null);
        }
    }

    public void SaveAccountPref(Account newAccount)
    {
        // Saved as a one-element JSON array under "Account", replacing any account saved before.
        string accountStr = JsonMapper.ToJson(new List<Account> { newAccount });
        PlayerPrefs.SetString("Account", accountStr);
        PlayerPrefs.Save();
    }
}
