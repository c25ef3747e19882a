using UnityEngine;

/// <summary>
/// The game's door to its plug-ins: analytics events and the ads of the registered ad network.
/// </summary>
public class PluginController : MonoBehaviour
{
    /// <summary>The analytics label of each bracket of the player's total payments.</summary>
    public static string[] PaymentRange = { "0", "1-6", "7-30", "31-68", "69-128", "129-328", "328+" };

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

    public void ShowInterstitial(bool isLaunch = false)
    {
        if (VideoAdsManager != null)
            VideoAdsManager.ShowInterstitial(isLaunch);
    }
}
