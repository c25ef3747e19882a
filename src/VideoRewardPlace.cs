/// <summary>
/// Where a rewarded video is asked for; the ad network gets it as the video type.
/// </summary>
public enum VideoRewardPlace
{
    BUTTON_WAREHOUSE_AD_UNAVAILABLE
}
