/*
 * Shows one Jidi defense map's slots. Each JidiSlots entry is filled from a slot-id-to-ally
 * dictionary, which RefreshData reads from the defense page's CurrentSlotAllies. A slot with no
 * entry gets null and is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class JidiMapItem : MonoBehaviour
{
    public JidiMapSlotItem[] JidiSlots;
    public int MapId = -1;
    
    /// <summary>
    /// Slot ids are the array indices, so dictionary keys at or beyond JidiSlots.Length are never
    /// shown.
    /// </summary>
    public void SetValue(Dictionary<int, AllyModel> slotAllies)
    {
        for (int i = 0; i < JidiSlots.Length;i++ )
        {
           if(slotAllies.ContainsKey(i))
           {
               JidiSlots[i].SetValue(i, slotAllies[i]);
           }
           else
           {
               JidiSlots[i].SetValue(i, null);
           }
        }
    }

    /// <summary>
    /// With -1 every slot is redrawn. Any other id redraws only that slot, and an id at or past
    /// JidiSlots.Length does nothing.
    /// </summary>
    public void RefreshData(int slotId = -1)
    {
        if (slotId == -1)
        {
            //更新所有
            SetValue(UIManager.Instance.JidiDefenseViewPage.CurrentSlotAllies);
        }else
        {
            if (slotId < JidiSlots.Length)
            {
                Dictionary<int, AllyModel> currentData = UIManager.Instance.JidiDefenseViewPage.CurrentSlotAllies;
                if (currentData.ContainsKey(slotId))
                {
                    JidiSlots[slotId].SetValue(slotId, currentData[slotId]);
                }else
                {
                    JidiSlots[slotId].SetValue(slotId, null);
                }
            }
        }
    }
}
