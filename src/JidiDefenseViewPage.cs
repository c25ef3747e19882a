/*
 * Lets the player assign allies to defense points on one base. SetValue takes the server data and
 * turns its defender list into a map from point id to ally. OnEnable, which needs SetValue to have
 * run, clears pooled children, spawns the map prefab for the base's template id, lists every ally
 * and marks those already placed. On back, the map is turned into defender entries and sent with
 * NetManager when an account exists. Either way the page returns to the base view.
 */
using System;
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using belranex.UI;
using UnityEngine;
using Debug = DEBUG;

public class JidiDefenseViewPage : BasePrimaryViewPage
{
    public GameObject CurrentJidiMap;
    public JidiMapItem CurrentJidiMapItem;
    /// <summary>
    /// Maps each point id to the ally placed there. It is handed to the spawned JidiMapItem, and
    /// RefreshDefenderListStatus checks list entries against its values.
    /// </summary>
    public Dictionary<int, AllyModel> CurrentSlotAllies;
    public UIGrid DefenderList;

    public UILabel AllyNameLabel;
    public UILabel AllyTypeLabel;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public GameObject Star4;
    public GameObject Star5;
    public UILabel AllyLevelLabel;
    public UILabel AllyAttackLabel;
    
    private JidiServerData _jidiServerData;

    public JidiDefenseViewPage()
    {

    }

    public void SetValue(JidiServerData jidiServerData)
    {
        _jidiServerData = jidiServerData;
        if (CurrentSlotAllies != null)
        {
            CurrentSlotAllies.Clear();
        }else
        {
            CurrentSlotAllies = new Dictionary<int, AllyModel>();
        }
        
        if (_jidiServerData.defenderDataList != null)
        {
            foreach (JidiServerDefenderItem item in _jidiServerData.defenderDataList)
            {
                AllyModel ally = ItemsDataBase.Instance.GetAllyByID(item.allyKey);
                // Add throws on a repeated point id, so each point may appear only once in the
                // server list.
                CurrentSlotAllies.Add(item.pointId, ally);
            }
        }
    }

    public void SetAllyDesc(AllyModel ally)
    {
        if (ally == null)
            return;
        
        AllyNameLabel.text = ally.LocalizedName;
        AllyTypeLabel.text = ally.Description;
        
        AllyLevelLabel.text = ally.CurrentDamageLevel.ToString();
        AllyAttackLabel.text = ally.CurrentParam(AllyModel.Attributes.DPS).ToString();

        // Stars light up to the advanced level, capped at five. Level 3 shows Star1 to Star3, and
        // level 0 shows none.
        Star1.SetActive((ally.CurrentAdvancedLevel > 0));
        Star2.SetActive((ally.CurrentAdvancedLevel > 1));
        Star3.SetActive((ally.CurrentAdvancedLevel > 2));
        Star4.SetActive((ally.CurrentAdvancedLevel > 3));
        Star5.SetActive((ally.CurrentAdvancedLevel > 4));
    }

    public void OnEnable()
    {
        RemoveAllItems();
        // The prefab name is "JidiMapItem" followed by the base template id, so each template has
        // its own pooled prefab.
        GameObject obj = UIPrefabPoolManager.Spawn("JidiMapItem" + this._jidiServerData.model.jidiTempId);
        obj.transform.SetParent(this.CurrentJidiMap.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        this.CurrentJidiMapItem = obj.GetComponent<JidiMapItem>();
        
        AllyModel[] AllAlies = ItemsDataBase.Instance.GetAllAllies();
        for (int i = 0; i < AllAlies.Length; i++)
        {
            AddJidiDefenderItem(AllAlies[i], i);

            // The first ally in the list fills the description panel when the page opens.
            if (i == 0)
            {
                SetAllyDesc(AllAlies[0]);
            }
        }
        DefenderList.Reposition();
        // The slot map is passed after the list is built, so the map shows the placements loaded
        // by SetValue.
        CurrentJidiMapItem.SetValue(CurrentSlotAllies);
        
        RefreshDefenderListStatus();
    }

    void AddJidiDefenderItem(AllyModel model, int index)
    {
        GameObject obj = UIPrefabPoolManager.Spawn("JidiDefenderItem");
        JidiDefenderItem item = obj.GetComponent<JidiDefenderItem>();
        
        item.SetValue(model, -1);
        item.name = "Defender" + index;

        item.transform.SetParent(DefenderList.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
    }

    public void RefreshDefenderListStatus()
    {
        foreach (Transform child in DefenderList.transform)
        {
            JidiDefenderItem item = child.GetComponent<JidiDefenderItem>();
            // An entry counts as used when its ally appears as any value in the slot map.
            item.SetUsed(CurrentSlotAllies.ContainsValue(item.Ally));
        }
    }

    public void SetDefenderUsed(string allyId)
    {
        foreach (Transform child in DefenderList.transform)
        {
            JidiDefenderItem item = child.GetComponent<JidiDefenderItem>();
            // Stops at the first entry whose ally ID matches. It only marks entries as used and
            // never unmarks them.
            if (item.Ally.ID.Equals(allyId))
            {
                item.SetUsed(true);
                break;
            }
        }
    }

    void RemoveAllItems()
    {
        // Both containers use the same detach-and-despawn loop. The outer while repeats because
        // detaching during enumeration can skip children.
        while (CurrentJidiMap.transform.childCount > 0)
        {
            foreach (Transform child in CurrentJidiMap.transform) 
            {
                child.SetParent(null);
                UIPrefabPoolManager.Despawn(child.gameObject);
            }
        }
        
        while (DefenderList.transform.childCount > 0)
        {
            foreach (Transform child in DefenderList.transform) 
            {
                child.SetParent(null);
                UIPrefabPoolManager.Despawn(child.gameObject);
            }
        }
    }

    public void OnBackButtonClick()
    {
        // Without an account instance, placements are not sent and the page just returns.
        if (Account.Instance != null)
        {
            List<JidiServerDefenderItem> items = new List<JidiServerDefenderItem>();
            foreach(KeyValuePair<int, AllyModel> pair in CurrentSlotAllies)
            {
                JidiServerDefenderItem item = new JidiServerDefenderItem();
                item.pointId = pair.Key;
                item.allyKey = pair.Value.ID;
                items.Add(item);
            }

            // Replaces the server data's defender list with the current placements before the
            // upload.
            _jidiServerData.defenderDataList = items;
            NetManager.Instance.updateJidiData(_jidiServerData, updateJidiCallback);
        }else
        {
            UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiViewPage);
        }
    }

    public void updateJidiCallback(WWW www) {
        // The page returns to the base view whether the update failed or succeeded; an error is
        // only logged.
        if (www.error != null) {
            Debug.Log("get group error is :" + www.error);
            UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiViewPage);
        }
        else {
            UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiViewPage);
        }
    }
}
