using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using belranex.UI;
using UnityEngine;

/// <summary>
/// The base menu: the player's bases and the search for a base to attack.
/// </summary>
public class JidiViewPage : BasePrimaryViewPage
{
    /// <summary>
    /// Opens the upgrade page on the player's bases from the server, at the one in use.
    /// </summary>
    public void OnUpgradeButtonClick()
    {
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.getUserJidiData(getUserJidiDataCallback);
    }

    public void getUserJidiDataCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        ResponseObj response = Response(www);
        if (response != null)
        {
            List<JidiServerData> jidiList = JsonMapper.ToObject<List<JidiServerData>>(response.content);
            JidiServerData current = jidiList.Find(data => data.model.enabled) ?? jidiList[0];
            UIManager.Instance.JidiUpgradeViewPage.SetValue(jidiList, current);
            UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiUpgradeViewPage);
        }
    }

    /// <summary>
    /// Asks for the player's standing, then for an opponent's base near it, and opens the match page.
    /// </summary>
    public void OnMatchButtonClick()
    {
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.getUserPvpRank(getUserPvpRankCallback);
    }

    public void getUserPvpRankCallback(WWW www)
    {
        ResponseObj response = Response(www);
        if (response == null)
        {
            UIManager.Instance.WaitingEnd();
            return;
        }
        PVPRank rank = JsonMapper.ToObject<PVPRank>(response.content);
        ServerData.playerPvpRank = rank;
        NetManager.Instance.getJidiAgainstPlayers(rank.id, rank.score, string.Empty, rank.pvpGroup, getJidiAgainstCallback);
    }

    /// <summary>
    /// The battle is fought in the scene of the opponent's base, against that base.
    /// </summary>
    public void getJidiAgainstCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        ResponseObj response = Response(www);
        if (response != null)
        {
            JidiServerData against = JsonMapper.ToObject<JidiServerData>(response.content);
            GlobalSettingManager.Instance.JidiAgainst = against;
            GlobalSettingManager.Instance.storeLoadSceneName = "Jidi" + against.model.jidiTempId;
            UIManager.Instance.JidiMatchConfirmViewPage.ShowPlayerInfo(ServerData.playerPvpRank, against.playerInfo);
            UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiMatchConfirmViewPage);
        }
    }

    /// <summary>
    /// The server's answer when it succeeded; else null, after showing the server's message.
    /// </summary>
    ResponseObj Response(WWW www)
    {
        if (www.error != null)
        {
            DEBUG.Log("get jidi error is :" + www.error);
            return null;
        }
        ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
        if (response.status == 1)
        {
            return response;
        }
        UIPopup.ShowMessage(response.errorMessage);
        return null;
    }
}
