/*
 * Browses the player's bases one at a time and lets the player buy one, make it the active base,
 * or edit its defense. SetValue stores the list and the shown base. RefreshData then looks up the
 * static info for the base's template id and pushes the base to the map, list and button
 * components. Left and right cycle template ids 1 to 6 with wrap-around. The buy and enable calls
 * go through NetManager behind a waiting mask that their callbacks end.
 */
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using GameDataEditor;
using LitJson;
using belranex.UI;
using UnityEngine;
using Debug = DEBUG;

public class JidiUpgradeViewPage : BasePrimaryViewPage
{
    public List<JidiServerData> JidiList;
    public JidiServerData CurrentJidiData;
    public GDEJidiInfoData CurrentJidiInfoData;
    
    public UISprite Map;
    public UISprite MapNumber;
    public JidiUpgradeMapPageItem JidiUpgradeMapPageItem;
    public JidiUpgradeListManager JidiUpgradeListManager;
    public JidiUpgradeButtons JidiUpgradeButtons;
    
    public GameObject LeftButton;
    public GameObject RightButton;
    
    public JidiUpgradeViewPage()
    {
    }

    public void SetValue(List<JidiServerData> jidiList, JidiServerData currentJidiData)
    {
        JidiList = jidiList;
        CurrentJidiData = currentJidiData;
        
        RefreshData();
    }

    public void RefreshData()
    {
        // Find returns null when no info entry has this template id, but the Price read below
        // needs a match.
        CurrentJidiInfoData = ItemsDataBase.Instance.AllJidiInfoData.Find(
            delegate(GDEJidiInfoData data) {
                return data.Id == CurrentJidiData.model.jidiTempId;
            }
        );

        Map.spriteName = "jidi_yuan_base" + CurrentJidiData.model.jidiTempId;
        MapNumber.spriteName = "jidi_" + CurrentJidiData.model.jidiTempId;
        
        JidiUpgradeMapPageItem.SetValue( CurrentJidiData.model.jidiTempId );
        
        JidiUpgradeListManager.SetValue( CurrentJidiData );
        
        JidiUpgradeButtons.SetValue( CurrentJidiData, CurrentJidiInfoData.Price);
    }
    
    public void OnBackButtonClick()
	{
		UIManager.Instance.TranslatePage( this, UIManager.Instance.JidiViewPage);
	}

    public void OnDefendButtonClick()
    {
        // The defense page gets the data before the switch, since its OnEnable reads it.
        UIManager.Instance.JidiDefenseViewPage.SetValue(CurrentJidiData);
        UIManager.Instance.TranslatePage( this, UIManager.Instance.JidiDefenseViewPage);
    }

    public void OnLeftButtonClick()
    {
        int mapId = CurrentJidiData.model.jidiTempId;
        // Ids wrap around: left from 1 goes to 6, and any other id goes down by one, e.g. 4 → 3.
        if (mapId <= 1)
        {
            mapId = 6;
        }else
        {
            mapId -= 1;
        }

        // Find yields null if the list lacks that id, and RefreshData then reads
        // CurrentJidiData.model. The list therefore needs an entry for every id from 1 to 6.
        CurrentJidiData = JidiList.Find(
            delegate(JidiServerData data) {
                return data.model.jidiTempId == mapId;
            }
        );
        RefreshData();
    }

    public void OnRightButtonClick()
    {
        int mapId = CurrentJidiData.model.jidiTempId;
        // Right from 6 wraps to 1; any other id goes up by one, e.g. 3 → 4.
        if (mapId >= 6)
        {
            mapId = 1;
        }else
        {
            mapId += 1;
        }

        CurrentJidiData = JidiList.Find(
            delegate(JidiServerData data) {
                return data.model.jidiTempId == mapId;
            }
        );
        RefreshData();
    }

    public void OnBuyBaseClick()
    {
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.buyJidiData( CurrentJidiData, buyJidiCallback ); 
    }

    public void OnChangeToCurrentClick()
    {
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.enableJidiData( CurrentJidiData, enableJidiCallback );
    }

    public void enableJidiCallback(WWW www) {
        UIManager.Instance.WaitingEnd();
        // On error the page leaves for the base view. On success it changes local state only when
        // the base is already purchased.
        if (www.error != null) {
            Debug.Log("get group error is :" + www.error);
            UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiViewPage);
        }
        else {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                if (CurrentJidiData.model.purchased)
                {
                    // Only one base stays enabled locally: every other flag is cleared before the
                    // current one is set.
                    foreach (JidiServerData item in JidiList)
                    {
                        if (item.model.enabled)
                        {
                            item.model.enabled = false;
                        }
                    }
                    CurrentJidiData.model.enabled = true;
                    
                    RefreshData();
                }
            }
        }
    }

    public void buyJidiCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            Debug.Log("get group error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                // Marks the base purchased locally and clears the enabled flag on the list entry
                // that shares its model id.
                CurrentJidiData.model.purchased = true;
                foreach (JidiServerData item in JidiList)
                {
                    if (item.model.id == CurrentJidiData.model.id)
                    {
                        item.model.enabled = false;
                    }
                }
                RefreshData();
                
                // On success the content is the player's general account data. It replaces
                // ServerData.generalInstance, and then GameManager is reset.
                AccountGeneral general = JsonMapper.ToObject<AccountGeneral>(content);
                ServerData.generalInstance = general;
                GameManager.resetGameManager();
            }else
            {
                string message = response.errorMessage;
                // Only the not-enough-crystal error is shown to the player; other error messages
                // are dropped.
                if (message.Equals("Not enough crystal"))
                {
                    UIPopup.ShowMessage( message );
                }
            }
        }
    }
}
