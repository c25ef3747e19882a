using System;
using UnityEngine;

/// <summary>
/// A row of the missions page: the mission, its progress and its rewards (coins, diamonds,
/// experience, stamina).
/// </summary>
public class MissionItem : MonoBehaviour
{
    public UISprite Icon;
    public UILabel TitleLabel;
    public UILabel DescLabel;
    public UILabel ProgressLabel;
    /// <summary>Coins, diamonds, experience and stamina; a reward of 0 is hidden.</summary>
    public MissionRewardItem[] RewardItems;
    /// <summary>Shown when the mission is finished and its reward not yet received.</summary>
    public GameObject ReceiveButton;
    /// <summary>Shown once the reward is received.</summary>
    public GameObject ReceivedTag;

    BaseMission _mission;
    MissionController.MissionGroup _group;

    public void SetValue(BaseMission mission, MissionController.MissionGroup group)
    {
        _mission = mission;
        _group = group;
        Icon.spriteName = mission.MissionIcon;
        TitleLabel.text = mission.GetMissionTitle();
        DescLabel.text = mission.GetMissionDesc();
        bool received = mission.CurrentComplete == -1;
        ProgressLabel.text = received ? string.Empty : Mathf.Min(mission.CurrentComplete, mission.CompleteTag) + "/" + mission.CompleteTag;
        SetReward(0, "Coins", mission.RewardCoin);
        SetReward(1, "Diamonds", mission.RewardDiamond);
        SetReward(2, "EXP", mission.RewardExpr);
        SetReward(3, "Power", mission.RewardAction);
        ReceiveButton.SetActive(IsReceivable);
        ReceivedTag.SetActive(received);
    }

    void SetReward(int index, string rewardName, int amount)
    {
        RewardItems[index].RewardGroup.SetActive(amount > 0);
        RewardItems[index].setValue(rewardName, amount);
    }

    /// <summary>
    /// A stamina gift (ReceiveAction) is finished during its hours, "from-to" in ExtraParam, of the
    /// server's time in the player's zone; another mission when its count reaches the goal.
    /// </summary>
    bool IsReceivable
    {
        get
        {
            if (_mission.CurrentComplete == -1) return false;
            if (!_mission.MissionName.StartsWith("ReceiveAction")) return _mission.IsComplete();
            var hours = _mission.ExtraParam.Split('-');
            var now = NetworkTime.UtcNow;
            return now.HasValue && now.Value.ToLocalTime().Hour >= int.Parse(hours[0]) && now.Value.ToLocalTime().Hour < int.Parse(hours[1]);
        }
    }

    /// <summary>
    /// Pays the rewards and marks the mission received, which moves a main mission to its next stage.
    /// </summary>
    public void OnReceiveClick()
    {
        if (!IsReceivable) return;
        GameManager.PlusOrMinusPlayerCash(_mission.RewardCoin);
        GameManager.PlusOrMinusPlayerDiamond(_mission.RewardDiamond);
        ActionManager.Instance.Add(_mission.RewardAction);
        GameManager.PlusPlayerExp(_mission.RewardExpr, null);
        var missionName = (MissionController.MissionName)Enum.Parse(typeof(MissionController.MissionName), _mission.MissionName);
        MissionController.Instance.Collect(_group, missionName, -1, _mission.ExtraParam, _mission.MissionStage);
        UIManager.Instance.MissionViewPage.Refresh();
    }
}
