/// <summary>
/// The PVP ranking of one group.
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
}
