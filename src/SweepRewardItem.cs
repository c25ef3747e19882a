/*
 * Shows the result of one sweep run: a localized title with the run number, totals for exp, gold
 * and diamonds, and up to eight drop slots. SetValue only displays a MapReward, while SetReward
 * also applies each drop to player data as it shows it. Both fill slots from index 0, hide the
 * rest and show NoDrop when no slot was filled, so DropItems must hold at least eight entries.
 */
using UnityEngine;

public class SweepRewardItem : MonoBehaviour 
{
    public UILabel TitleLabel;
    public UILabel EXPLabel;
    public UILabel GoldLabel;
    public UILabel DiamondLabel;
    public LevelDropItem[] DropItems;

    public GameObject NoDrop;

    public void SetValue(int currentTimes, long exp, long gold, long diamond, MapReward reward)
    {
        TitleLabel.text = string.Format(Localization.Get("sweep-battle-times-title"), currentTimes);
        EXPLabel.text = exp.ToString();
        GoldLabel.text = gold.ToString();
        DiamondLabel.text = diamond.ToString();

        int showIndex = 0;

        if (reward.rewardItems != null)
        {
            int dropCount = reward.rewardItems.Count;

            // At most eight drops are shown; extra entries are ignored.
            for (int i = 0; i < dropCount && i < 8; i++)
            {
                DropItems[showIndex].show();
                RewardItem dropItem = reward.rewardItems[i];
                DropItems[showIndex].SetSweepValue(dropItem.icon, dropItem.desc, dropItem.max, dropItem.itemType);
                showIndex++;
            }
        }

        // Hides slots left over from an earlier, longer reward list.
        for (int i = showIndex; i < 8; i++)
        {
            DropItems[i].hide();
        }

        NoDrop.SetActive(showIndex == 0);
    }


    /// <summary>
    /// Every entry also changes game state, so calling this twice with the same list grants the
    /// rewards twice.
    /// </summary>
    public void SetReward(int currentTimes, long exp, long gold, System.Collections.Generic.List<GameDataEditor.GDEDropDataData> RewardItems)
    {
        TitleLabel.text = string.Format(Localization.Get("sweep-battle-times-title"), currentTimes);
        EXPLabel.text = exp.ToString("N0");
        GoldLabel.text = gold.ToString("N0");
        DiamondLabel.text = "0";

        int showIndex = 0;

        // Only the first eight entries are read, and a diamond entry (ItemType -1) uses one of
        // those eight without taking a slot. For example, nine entries with a diamond first show
        // seven drops and skip the ninth.
        for (int i = 0; i < 8; i++)
        {
            if (i < RewardItems.Count)
            {
                if (RewardItems[i].ItemType == -1)
                {
                   // With several diamond entries, the label shows the last one while each amount
                   // is added to the player.
                   DiamondLabel.text = RewardItems[i].Max.ToString("N0");
                   GameManager.PlusOrMinusPlayerDiamond(RewardItems[i].Max);
                }
                else
                {
                    // showIndex is kept apart from i because diamond entries skip slots.
                    DropItems[showIndex].show();
                    GameDataEditor.GDEDropDataData dropItem = RewardItems[i];
                    DropItems[showIndex].SetSweepValue(dropItem.Icon, dropItem.Desc, dropItem.Max, dropItem.ItemType);
                    showIndex++;

                    DEBUG.Log("RewardItems[i].ItemKey is:" + RewardItems[i].ItemKey);

                    if (RewardItems[i].ItemType == 4)//物品
                    {
                        // An item name the database does not know adds nothing.
                        if (ItemsDataBase.Instance.GetItem(RewardItems[i].Icon) != null)
                        {
                            ItemsDataBase.Instance.GetItem(RewardItems[i].Icon).ItemsStock += RewardItems[i].Max;
                        }
                    }
                    else if(RewardItems[i].ItemType == 0 || RewardItems[i].ItemType == 1)//武器碎片
                    {
                        ItemsDataBase.Instance.GetGunByID(RewardItems[i].ItemKey).CurrentFragments += RewardItems[i].Max;
                    }
                    else if (RewardItems[i].ItemType == 3)//怪兽碎片
                    {
                        ItemsDataBase.Instance.GetAllyByID(RewardItems[i].ItemKey).CurrentFragments += RewardItems[i].Max;
                    }
                    else if (RewardItems[i].ItemType == 2)//装甲碎片
                    {
                        ItemsDataBase.Instance.GetArmorByID(RewardItems[i].ItemKey).CurrentFragments += RewardItems[i].Max;
                    }
                    else if (RewardItems[i].ItemType == 5)//经验
                    {
                        // Exp drops are keyed by bundle size and Max is the count, so 3 of exp_20
                        // adds 60 exp; an unrecognized key adds nothing.
                        switch (RewardItems[i].ItemKey)
                        {
                            case "exp_10":
                                GameManager.PlusPlayerExp(10 * RewardItems[i].Max, delegate()
                                {
                                    DEBUG.Log("Plus play exp 10");
                                });
                                break;
                            case "exp_20":
                                GameManager.PlusPlayerExp(20 * RewardItems[i].Max, delegate()
                                {
                                    DEBUG.Log("Plus play exp 20");
                                });
                                break;
                            case "exp_50":
                                GameManager.PlusPlayerExp(50 * RewardItems[i].Max, delegate()
                                {
                                    DEBUG.Log("Plus play exp 50");
                                });
                                break;
                            default:
                                break;
						}
					}
					
                }
            }
        }
		DEBUG.Log("Item index is:"+ showIndex);
        for (int i = showIndex; i < 8; i++)
        {
            DropItems[i].hide();
        }

        NoDrop.SetActive(showIndex == 0);
    }
}
