using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;

/// <summary>
/// The drops of the result page, each credited Max times: ItemType -1 diamonds, 0 and 1 fragments of
/// the gun ItemKey, 2 of the armour, 3 of the ally, 4 the item ItemKey, 5 experience. It is shown
/// when there is one.
/// </summary>
public class DropResultController : MonoBehaviour
{
    public List<GDEDropDataData> Rewards { get; private set; }

    public void SetReward(List<GDEDropDataData> rewards)
    {
        Rewards = rewards;
        foreach (var drop in rewards)
        {
            switch (drop.ItemType)
            {
                case -1:
                    GameManager.PlusOrMinusPlayerDiamond(drop.Max);
                    break;
                case 0:
                case 1:
                    ItemsDataBase.Instance.GetGunByID(drop.ItemKey).CurrentFragments += drop.Max;
                    break;
                case 2:
                    ItemsDataBase.Instance.GetArmorByID(drop.ItemKey).CurrentFragments += drop.Max;
                    break;
                case 3:
                    ItemsDataBase.Instance.GetAllyByID(drop.ItemKey).CurrentFragments += drop.Max;
                    break;
                case 4:
                    ItemsDataBase.Instance.GetItem(drop.ItemKey).ItemsStock += drop.Max;
                    break;
                case 5:
                    GameManager.PlusPlayerExp(drop.Max, null);
                    break;
            }
        }
        gameObject.SetActive(rewards.Count > 0);
    }
}
