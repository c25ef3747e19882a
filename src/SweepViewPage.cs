using GameDataEditor;
using UnityEngine;

/// <summary>
/// The rewards of sweeping a cleared level several times at once. The sweep pays its diamonds and
/// the stamina of its plays; each play earns the level's cash and experience, as a win does, and
/// rolls the level's drops, which its row shows and credits.
/// </summary>
public class SweepViewPage : BaseViewPage
{
    public UIGrid RewardList;
    /// <summary>A row: a SweepRewardItem.</summary>
    public GameObject RewardItemPrefab;

    public void SetValue(GDEMapLevelData level, int diamonds, int times)
    {
        GameManager.PlusOrMinusPlayerDiamond(-diamonds);
        ActionManager.Instance.UseStamina((5 + level.Chapter) * (level.Type + 1) * times);

        while (RewardList.transform.childCount > 0)
        {
            DestroyImmediate(RewardList.transform.GetChild(0).gameObject);
        }
        int exp = (level.Chapter + 5) * (level.Type + 1);
        string mapId = level.Chapter + "_" + level.Number + "_" + level.Type;
        for (int i = 1; i <= times; i++)
        {
            var row = NGUITools.AddChild(RewardList.gameObject, RewardItemPrefab).GetComponent<SweepRewardItem>();
            row.SetReward(i, exp, level.LevelReward, ItemsDataBase.Instance.GetDropDownRewardByMapId(mapId));
            GameManager.PlusOrMinusPlayerCash(level.LevelReward);
            GameManager.PlusPlayerExp(exp, null);
        }
        RewardList.Reposition();
    }

    public void OnBtnCloseClick()
    {
        UIManager.Instance.ClosePopPage(this);
    }
}
