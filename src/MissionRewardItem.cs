/*
 * Fills one reward entry: an icon named after the reward, a shorter icon for EXP, and an amount
 * label such as x1,500.
 */
using UnityEngine;

public class MissionRewardItem : MonoBehaviour {

    public GameObject RewardGroup;
    public UISprite RewardSprite;
    public UILabel RewardLabel;

    public void setValue(string rewardName, int amount)
    {
        RewardSprite.spriteName = rewardName;
        if (rewardName.Equals("EXP"))
        {
            RewardSprite.height = 27;
        }
        else
        {
            RewardSprite.height = 45;
        }
        RewardLabel.text = "x"+amount.ToString("N0");
    }
}
