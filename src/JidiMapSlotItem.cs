/*
 * One drop slot on the defense map, holding at most one defender ally, shown as a pooled
 * JidiDefenderItem child. SetValue records the slot id and ally and caches the page's shared
 * CurrentSlotAllies dictionary. OnNewDefenerAdd later edits that same dictionary when an ally is
 * dropped here: a new one from the list (old slot -1) or one moved from another slot, which swaps
 * the two slots' occupants. After a move, the current map item is asked to redraw the old slot
 * from the updated dictionary.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class JidiMapSlotItem : UIDragDropContainer
{
    public int SlotId;
    public AllyModel DefenderAlly; 
    //current slot's ally data
    private Dictionary<int, AllyModel> _currentSlotAllies;

    /// <summary>
    /// This must run before OnNewDefenerAdd, since that method writes to the dictionary cached
    /// here.
    /// </summary>
    public void SetValue(int slotId, AllyModel defenderAlly)
    {
        _currentSlotAllies = UIManager.Instance.JidiDefenseViewPage.CurrentSlotAllies;
        SlotId = slotId;
        DefenderAlly = defenderAlly;
        if (defenderAlly == null)
        {
            CleanSlot();
        }else
        {
            AddDefenderItem(DefenderAlly);
        }
    }

    /// <summary>
    /// The slot is cleared first so it never shows two items. Local position and scale are reset
    /// after reparenting so the pooled item sits centred at unit size.
    /// </summary>
    public void AddDefenderItem(AllyModel model)
    {
        CleanSlot();
        GameObject obj = UIPrefabPoolManager.Spawn("JidiDefenderItem");
        JidiDefenderItem item = obj.GetComponent<JidiDefenderItem>();
        item.SetValue(model, SlotId);
        item.name = "SlotDefender";
        item.transform.SetParent(this.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.GetComponent<UISprite>().depth = 1;
        
    }

    /// <summary>
    /// Swap example: dragging ally A from slot 2 onto slot 5 that holds B writes B to key 2 and A
    /// to key 5, then redraws slot 2. If slot 5 was empty, key 2 is removed instead.
    /// </summary>
    public void OnNewDefenerAdd(AllyModel ally,int oldSlotId)
    {
        if(oldSlotId == -1)
        {
            //add new defender
            DefenderAlly = ally;
            if (_currentSlotAllies.ContainsKey(SlotId))
            {
                _currentSlotAllies[SlotId] = ally;
            }else
            {
                _currentSlotAllies.Add(SlotId, ally);
            }
           
            AddDefenderItem(DefenderAlly);
        }
        else
        {
            //move defender
            if (DefenderAlly == null)
            {
                // Emptying the old slot's key makes RefreshData clear that slot.
                _currentSlotAllies.Remove(oldSlotId);
            }else
            {
                _currentSlotAllies[oldSlotId] = DefenderAlly;
            }

            if(_currentSlotAllies.ContainsKey(SlotId))
            {
                _currentSlotAllies[SlotId] = ally;
            }else
            {
                _currentSlotAllies.Add(SlotId,ally);
            }

            DefenderAlly = ally;
            AddDefenderItem(DefenderAlly);
            // The redraw reads the dictionary, so it has to come after the edits above.
            UIManager.Instance.JidiDefenseViewPage.CurrentJidiMapItem.RefreshData(oldSlotId);
        }
    }

    public void CleanSlot()
    {
        // Every child goes back to the UI pool, not only the defender item; walked from the last,
        // as each one leaves the children.
        for (int i = transform.childCount; i > 0; )
        {
            Transform child = transform.GetChild(--i);
            child.SetParent(null);
            UIPrefabPoolManager.Despawn(child.gameObject);
        }
    }
}
