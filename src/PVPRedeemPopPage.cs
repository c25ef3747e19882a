using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using UnityEngine;

/// <summary>
/// The shop where PVP coins buy items: the items of Settings/PVPRedeemSettings, priced against the
/// coins the game server counts for the player.
/// </summary>
public class PVPRedeemPopPage : BaseViewPage
{
    /// <summary>The player's PVP coins.</summary>
    public static int PVP_COIN;

    public UIGrid RowList;

    public override void BeginShow()
    {
        base.BeginShow();
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.getUserPvpRank(getUserPvpRankCallback);
    }

    public void getUserPvpRankCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get rank info error is :" + www.error);
            return;
        }
        ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
        if (response.status == 1)
        {
            ServerData.playerPvpRank = JsonMapper.ToObject<PVPRank>(response.content);
            PVP_COIN = ServerData.playerPvpRank.pvpCoins;
            PVPViewPage.ClearRows(RowList);
            foreach (PVPRedeemItem item in JsonMapper.ToObject<List<PVPRedeemItem>>(Resources.Load<TextAsset>("Settings/PVPRedeemSettings").text))
            {
                PVPViewPage.AddRow<RedeemRowController>(RowList, "RedeemRow").SetRowValue(item);
            }
        }
    }
}
