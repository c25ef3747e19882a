/*
 * Shows the player (blue) against a matched opponent (red) before a base battle. It lets the
 * player search for another opponent and starts the match by loading the Loading scene. A search
 * result is stored in GlobalSettingManager, along with the scene name to load, and then redrawn
 * here.
 */
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using UnityEngine;
using Debug = DEBUG;

public class JidiMatchConfirmViewPage : BasePrimaryViewPage
{
    public UILabel BlueName;
    public UILabel BlueScore;
    public UILabel BluePower;
    public UILabel BlueRank;
    public UILabel BlueGroup;

    public UILabel RedName;
    public UILabel RedScore;
    public UILabel RedPower;
    public UILabel RedRank;
    public UILabel RedGroup;

    /// <summary>
    /// Set by ShowPlayerInfo; OnSearchBtnClick reads its id, score and group.
    /// </summary>
    public PVPRank currentUserInfo;
    
    void Start ()
    {
	}

    public void ShowPlayerInfo(PVPRank CurrentUserInfo, PVPPlayer CurrentAgainst)
    {
        currentUserInfo = CurrentUserInfo;
        BlueName.text = CurrentUserInfo.playerName;
        BlueScore.text = CurrentUserInfo.score.ToString();
        BlueRank.text = CurrentUserInfo.rank.ToString();
        // The group number is cast to the RankGroup enum, whose name completes the localization
        // key after "pvp-group-".
        BlueGroup.text = Localization.Format("pvp-group-" + (LeaderboardPopPage.RankGroup)CurrentUserInfo.pvpGroup);

        RedName.text = CurrentAgainst.name;
        RedScore.text = CurrentAgainst.pvpRank.score.ToString();
        RedRank.text = CurrentAgainst.pvpRank.rank.ToString();
        RedGroup.text = Localization.Format("pvp-group-" + (LeaderboardPopPage.RankGroup)CurrentAgainst.pvpRank.pvpGroup);
    }

    public void OnBtnBackClick()
    {
        UIManager.Instance.TranslatePage(this, UIManager.Instance.PVPViewPage);
    }

    public void OnStartBtnClick()
    {
        Application.LoadLevelAsync("Loading");
    }
    
    public void OnSearchBtnClick()
    {
        UIManager.Instance.WaitingBegin();
        // Requests a new opponent's base using the player's id, score and group.
        NetManager.Instance.getJidiAgainstPlayers(currentUserInfo.id, currentUserInfo.score, string.Empty, currentUserInfo.pvpGroup, GetPvpPlayerCallback);
    }

    public void GetPvpPlayerCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();

        if (www.error != null) {
            Debug.Log("get rank info error is :" + www.error);
        }
        else {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            // Only status 1 is handled. The opponent's template id, appended to "Jidi", becomes
            // the scene name the Loading scene will use.
            if (response.status == 1)
            {
                string content = response.content;
                JidiServerData against = JsonMapper.ToObject<JidiServerData>(content);
                GlobalSettingManager.Instance.JidiAgainst = against;
                GlobalSettingManager.Instance.storeLoadSceneName = "Jidi" + against.model.jidiTempId;
                ShowPlayerInfo(currentUserInfo, against.playerInfo);
            }
        }
    }
}
