using Batch;
using UnityEngine;

/// <summary>
/// The game's door to its plug-ins: analytics events, the ads of the registered ad network and
/// redeem codes.
/// </summary>
public class PluginController : MonoBehaviour
{
    /// <summary>The videos whose reward the ad network pays itself.</summary>
    public enum VideoType
    {
        /// <summary>Pays extraCoins and extraDiamonds: the level's reward once more.</summary>
        AngelShop = 4
    }

    /// <summary>The analytics label of each bracket of the player's total payments.</summary>
    public static string[] PaymentRange = { "0", "1-6", "7-30", "31-68", "69-128", "129-328", "328+" };

    /// <summary>What an AngelShop video pays.</summary>
    public static int extraCoins;
    public static int extraDiamonds;

    public static PluginController Instance
    {
        get { return Singleton<PluginController>.Instance; }
    }

    /// <summary>The ad network that shows videos, interstitials and banners (TapjoyManager registers itself).</summary>
    public IAdsManager VideoAdsManager { get; set; }

    public void logEventWithSingleParam(string eventName, string label, string key, string value)
    {
        DEBUG.LogWithTag("Analytics", eventName + " " + label + " " + key + "=" + value);
    }

    public void logEventWithEventLabel(string eventName, string label)
    {
        DEBUG.LogWithTag("Analytics", eventName + " " + label);
    }

    /// <summary>No leaderboard service is signed in to; the score is only logged.</summary>
    public void ReportLeaderBoardScores(string leaderboardId, long score)
    {
        DEBUG.LogWithTag("Leaderboard", leaderboardId + "=" + score);
    }

    public void ShowInterstitial(bool isLaunch = false)
    {
        if (VideoAdsManager != null)
            VideoAdsManager.ShowInterstitial(isLaunch);
    }

    /// <summary>False when no video was shown; the ad network pays the reward of the type.</summary>
    public bool ShowRewardVideo(int type)
    {
        return VideoAdsManager != null && VideoAdsManager.ShowRewardVideo(type);
    }

    public bool ShowRewardVideo(VideoRewardPlace place)
    {
        return ShowRewardVideo((int)place);
    }

    public void ShowBanner()
    {
        if (VideoAdsManager != null)
            VideoAdsManager.ShowBanner();
    }

    public void HideBanner()
    {
        if (VideoAdsManager != null)
            VideoAdsManager.HideBanner();
    }

    public void ShowMoreGames()
    {
        if (VideoAdsManager != null)
            VideoAdsManager.ShowMoreGames();
    }

    /// <summary>False when another code is still being redeemed; else one of the handlers answers.</summary>
    public bool RedeemCode(string code, RedeemCodeSuccessHandler onSuccess, RedeemCodeFailedHandler onFailed)
    {
        return BatchManager.RedeemCode(code, onSuccess, onFailed);
    }
}
