/*
 * Drives the Jidi upgrade list for one map. SetValue looks up level-info rows for each of the four
 * upgrade kinds and gives each row item its current value, next value and price. UpgradeLevel
 * sends a server request for the clicked kind. upgradeJidiCallback copies the four new level ids
 * into the held JidiServerData, replaces the account data, resets GameManager and refreshes the
 * upgrade page. Both UpgradeLevel and the callback use the data stored by SetValue, so SetValue
 * must run first.
 */
using UnityEngine;
using Assets._Assets_.Scripts.Server;
using LitJson;

public class JidiUpgradeListManager : MonoBehaviour
{
    public JidiUpgradeItem HpUpgradeItem;
    public JidiUpgradeItem AttackUpgradeItem;
    public JidiUpgradeItem CrystalSpeedUpgradeItem;
    public JidiUpgradeItem CrystalSlotUpgradeItem;

    public UILabel DefenderPowerLabel;
    public UILabel DefendersLabel;

    //can't click before unlocked
    public GameObject DefendersButton; 

    private JidiServerData _currentJidiData;

    /// <summary>
    /// Scans every level-info row for the one with this map id and level. The result is null when
    /// none matches, since List.Find returns the default.
    /// </summary>
    private GameDataEditor.GDEJidiLevelInfoData GetInfoDataByMapIdAndLevel(int mapId,int level)
    {
        System.Collections.Generic.List<GameDataEditor.GDEJidiLevelInfoData> dataList = ItemsDataBase.Instance.AllJidiLevelInfo;

        return dataList.Find(data =>
        {
            return data.JidiId == mapId && data.JidiLevel == level;
        });
    }

    public void SetValue(JidiServerData currentJidiData)
    {
        _currentJidiData = currentJidiData;

        int mapId = currentJidiData.model.jidiTempId;

        int hpLevel = currentJidiData.model.hpLevelId;
        GameDataEditor.GDEJidiLevelInfoData hpInfo = GetInfoDataByMapIdAndLevel(mapId, hpLevel);
        // The next level is only looked up when the map is enabled; otherwise -1 goes to the row,
        // which hides its upgrade control. Example: hp level 2 on enabled map 3 shows row (3,2)
        // HPAdd as before and row (3,3) HPAdd as after. At the top level there is no next row, so
        // after is -1.
        GameDataEditor.GDEJidiLevelInfoData hpNextInfo = !currentJidiData.model.enabled ? null : GetInfoDataByMapIdAndLevel(mapId, hpLevel + 1);
        // The current-level row must exist, because its fields are read without a null check. The
        // price shown is the current row's UpgradePrice.
        HpUpgradeItem.SetValue(JidiUpgradeTypeDefine.Hp, hpLevel, hpInfo.HPAdd, hpNextInfo != null ? hpNextInfo.HPAdd:-1, hpInfo.UpgradePrice);

        int attackLevel = currentJidiData.model.attackLevelId;
        GameDataEditor.GDEJidiLevelInfoData attackInfo = GetInfoDataByMapIdAndLevel(mapId, attackLevel);
        GameDataEditor.GDEJidiLevelInfoData attackNextInfo = !currentJidiData.model.enabled ? null : GetInfoDataByMapIdAndLevel(mapId, attackLevel + 1);
        AttackUpgradeItem.SetValue(JidiUpgradeTypeDefine.Attack, attackLevel, attackInfo.AttackAdd, attackNextInfo != null ? attackNextInfo.AttackAdd : -1, attackInfo.UpgradePrice);


        int crystalSpeedLevel = currentJidiData.model.crystalSpeedLevelId;
        GameDataEditor.GDEJidiLevelInfoData crystalSpeedInfo = GetInfoDataByMapIdAndLevel(mapId, crystalSpeedLevel);
        GameDataEditor.GDEJidiLevelInfoData crystalSpeedNextInfo = !currentJidiData.model.enabled ? null : GetInfoDataByMapIdAndLevel(mapId, crystalSpeedLevel + 1);
        CrystalSpeedUpgradeItem.SetValue(JidiUpgradeTypeDefine.CrystalSpeed, crystalSpeedLevel, crystalSpeedInfo.CrystalSpeed, crystalSpeedNextInfo != null ? crystalSpeedNextInfo.CrystalSpeed : -1, crystalSpeedInfo.UpgradePrice);


        int crystalSlotLevel = currentJidiData.model.crystalSlotUpperLimitId;
        GameDataEditor.GDEJidiLevelInfoData crystalSlotInfo = GetInfoDataByMapIdAndLevel(mapId, crystalSlotLevel);
        GameDataEditor.GDEJidiLevelInfoData crystalSlotNextInfo = !currentJidiData.model.enabled ? null : GetInfoDataByMapIdAndLevel(mapId, crystalSlotLevel + 1);
        CrystalSlotUpgradeItem.SetValue(JidiUpgradeTypeDefine.CrystalSlot, crystalSlotLevel, crystalSlotInfo.CrystalSlotLimit, crystalSlotNextInfo != null ? crystalSlotNextInfo.CrystalSlotLimit : -1, crystalSlotInfo.UpgradePrice);

        // The defenders button is clickable only while the map is enabled.
        DefendersButton.SetActive(currentJidiData.model.enabled);

    }

    public void UpgradeLevel(JidiUpgradeTypeDefine type,int level)
    {
        // If there is no row for level + 1, nothing is sent, so the top level makes no request.
        GameDataEditor.GDEJidiLevelInfoData nextInfo = GetInfoDataByMapIdAndLevel(_currentJidiData.model.jidiTempId, level + 1);
        if(nextInfo != null)
        {
            switch (type)
            {
                case JidiUpgradeTypeDefine.Hp:
                    // WaitingBegin here is matched by WaitingEnd at the top of
                    // upgradeJidiCallback.
                    UIManager.Instance.WaitingBegin();
                    // Each upgrade kind sends its own field-name string to upgradeJidiLevel. All
                    // four share the same callback.
                    NetManager.Instance.upgradeJidiLevel(_currentJidiData, "hpLevel", upgradeJidiCallback);
                    break;
                case JidiUpgradeTypeDefine.Attack:
                    UIManager.Instance.WaitingBegin ();
                    NetManager.Instance.upgradeJidiLevel (_currentJidiData, "attackLevel", upgradeJidiCallback);
                    break;
                case JidiUpgradeTypeDefine.CrystalSpeed:
                    UIManager.Instance.WaitingBegin ();
                    NetManager.Instance.upgradeJidiLevel (_currentJidiData, "crystalSpeedLevel", upgradeJidiCallback);
                    break;
                case JidiUpgradeTypeDefine.CrystalSlot:
                    UIManager.Instance.WaitingBegin ();
                    NetManager.Instance.upgradeJidiLevel (_currentJidiData, "crystalSlotUpperLimit", upgradeJidiCallback);
                    break;
                default:
                    // Reached only for a value outside the four upgrade kinds.
                    throw new System.ArgumentOutOfRangeException("type", type, null);
            }
        }
    }

    public void upgradeJidiCallback(WWW www)
    {
        // The waiting state ends first, so it ends on every path, including errors.
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            // On a network error the method only logs, and the held data stays unchanged.
            DEBUG.Log("get group error is :" + www.error);
            return;
        }
        
        ResponseObj response = JsonMapper.ToObject<ResponseObj> (www.text);
        // A status of 1 means success; any other value is handled as an error with a message.
        if (response.status == 1)
        {
            string content = response.content;
            JidiServerData updatedJidiServerData = JsonMapper.ToObject<JidiServerData>(content);
            // Only the four level ids are copied. The purchased and enabled flags in the held data
            // keep their old values.
            _currentJidiData.model.hpLevelId = updatedJidiServerData.model.hpLevelId;
            _currentJidiData.model.attackLevelId = updatedJidiServerData.model.attackLevelId;
            _currentJidiData.model.crystalSpeedLevelId = updatedJidiServerData.model.crystalSpeedLevelId;
            _currentJidiData.model.crystalSlotUpperLimitId = updatedJidiServerData.model.crystalSlotUpperLimitId;
            AccountGeneral newGeneral = updatedJidiServerData.newGeneral;
            // The new account data is stored before resetGameManager and the page refresh run.
            ServerData.generalInstance = newGeneral;
            GameManager.resetGameManager();
            UIManager.Instance.JidiUpgradeViewPage.RefreshData();
        }else
        {
            string errorMsg = response.errorMessage;
            // Only this exact message is shown to the player; other error messages show nothing.
            if(errorMsg.Equals("Not enough crystal"))
            {
                belranex.UI.UIPopup.ShowMessage(errorMsg, null, null);
            }
            
        }
    }
}
