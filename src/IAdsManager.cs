/// <summary>
/// An ad network PluginController hands its ad calls to.
/// </summary>
public interface IAdsManager
{
    void ShowOfferWall();
    bool ShowRewardVideo(int type);
    void ShowBanner();
    void HideBanner();
    void ShowInterstitial(bool IsLauch);
    void ShowMoreGames();
}
