using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using UnityEngine;

/// <summary>
/// The PVP ranking of one group, a row per player from the game server.
/// </summary>
public class LeaderboardPopPage : BaseViewPage
{
    /// <summary>The PVP groups, numbered as the server's pvpGroup.</summary>
    public enum RankGroup
    {
        Bronze,
        Silver,
        Gold,
        Platinum,
        Diamond
    }

    /// <summary>The group whose ranking is shown.</summary>
    public RankGroup CurrentSelectGroup { get; set; }

    public UIGrid RowList;

    public override void BeginShow()
    {
        base.BeginShow();
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.getPvpRankListByType((int)CurrentSelectGroup, getPvpRankListCallback);
    }

    public void getPvpRankListCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get rank list error is :" + www.error);
            return;
        }
        ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
        if (response.status == 1)
        {
            PVPViewPage.ClearRows(RowList);
            foreach (PVPRank rank in JsonMapper.ToObject<List<PVPRank>>(response.content))
            {
                PVPViewPage.AddRow<LeaderboardRowController>(RowList, "LeaderboardRow").SetRowValue(true, rank);
            }
        }
    }
}
