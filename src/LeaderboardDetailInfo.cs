/// <summary>
/// One player's PVP standing: a leaderboard row's, or the player's own.
/// </summary>
public class LeaderboardDetailInfo : BaseViewPage
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel GroupLabel;
    public UILabel RankLabel;
    public UILabel ScoreLabel;
    public UILabel VictoryRateLabel;

    public void SetDetailInfo(LeaderboardPopPage.RankGroup group, string rank, PVPRank info)
    {
        NameLabel.text = info.playerName;
        LevelLabel.text = Localization.Format("lb-Lv", info.LV);
        GroupLabel.text = Localization.Get("pvp-group-" + group);
        RankLabel.text = rank;
        ScoreLabel.text = info.score.ToString("N0");
        VictoryRateLabel.text = info.VictoryRate.ToString("F1") + "%";
    }

    /// <summary>The player's own standing, as the server last sent it.</summary>
    public void SetLocalUserInfo()
    {
        var info = ServerData.playerPvpRank;
        SetDetailInfo((LeaderboardPopPage.RankGroup)info.pvpGroup, info.rank.ToString(), info);
    }
}
