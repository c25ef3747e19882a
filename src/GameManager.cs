using UnityEngine;

/// <summary>
/// The player's state and progress, kept across launches in the "UserDocument" preferences.
/// </summary>
public static class GameManager
{
    private const string UserDocument = "UserDocument";
    private const int TipCount = 10;

    /// <summary>The tutorial step; the tutorial runs from step 1 to 49 and a first launch starts at 1.</summary>
    public static int GuideStepNumber
    {
        get { return xDataPrefs.Get(UserDocument, "GuideStepNumber", 1); }
        set { xDataPrefs.Set(UserDocument, "GuideStepNumber", value); }
    }

    public static bool IsGuiding
    {
        get { return GuideStepNumber >= 1 && GuideStepNumber <= 49; }
    }

    /// <summary>Bought with the remove-ads product or granted by a promotion code.</summary>
    public static bool RemoveAds
    {
        get { return xDataPrefs.Get(UserDocument, "RemoveAds", false); }
        set { xDataPrefs.Set(UserDocument, "RemoveAds", value); }
    }

    /// <summary>One of the loading screen's tips, localized.</summary>
    public static string RandomTips()
    {
        return Localization.Get("loading-tips-" + Random.Range(1, TipCount + 1));
    }
}
