/*
 * Startup component that sets the language once, applies first-launch settings, and logs a
 * payment-range analytics event at most once for each new range. It sets Startup to true at the
 * end of Awake, after all of these steps. Each frame it also handles the Escape key, which is
 * Android's back button: it saves data, may show an interstitial ad, and offers a quit
 * confirmation unless the tutorial is running.
 */
#pragma warning disable 168
#pragma warning disable 219
using UnityEngine;
using System;
using System.Threading;
using belranex;
using belranex.UI;
using DG.Tweening;

public class Initialize : MonoBehaviour
{
    // *************************************************************************************************************************
    #region PUBLIC
    // *************************************************************************************************************************
    public static bool Startup { get; private set; }
    // *************************************************************************************************************************
    #endregion
    // *************************************************************************************************************************

    // *************************************************************************************************************************
    #region PRIVATE
    // *************************************************************************************************************************
    private void Awake()
    {
        DEBUG.Disabled = true;
        DEBUG.Log("***** STARTUP *****");
        DOTween.Init(null, null, null);

        // The isLocalized flag is stored inside SetLanguage, so the language is picked from the
        // system only on the first run.
        if (!xDataPrefs.Get<bool>("UserDocument", "isLocalized", false))
            SetLanguage();

        if (xDataPrefs.Get<bool>("FirstStartup", true))
        {
            //Settings
            if (!PlayerPrefs.HasKey("Sound"))
            {
                // With no saved Sound key, the volume is set to 0 and then 1, ending at full
                // volume; otherwise the current value is written back to itself.
                AudioController.volume = 0f;
                AudioController.volume = 1f;
            }
            else
            {
                AudioController.volume = AudioController.volume;
            }
            xDataPrefs.Set("FirstStartup", false);
            xDataPrefs.Set("AnalyticsData", "FirstStartupDay", DateTime.UtcNow);
        }

        var startupDate = xDataPrefs.Get<DateTime>("AnalyticsData", "StartupDate", DateTime.UtcNow);
        // If StartupDate is missing, the default is now, the difference is 0 days and nothing is
        // logged.
        if ((DateTime.UtcNow - startupDate).Days > 0)
        {
            var previousPayRangeIndex = xDataPrefs.Get<int>("AnalyticsData", "TotalPayRangeIndexPrevious", -1);
            var payRangeIndex = xDataPrefs.Get<int>("AnalyticsData", "TotalPayRangeIndex", -1);
            var chapterLevel = xDataPrefs.Get<string>("AnalyticsData", "ChapterLevel", string.Empty);

            // When no range has been logged before, the current range is logged once it and the
            // chapter level are both known.
            if (previousPayRangeIndex < 0)
            {
                if (payRangeIndex >= 0 && !string.IsNullOrEmpty(chapterLevel))
                {
                    PluginController.Instance.logEventWithSingleParam("Payment", string.Empty, PluginController.PaymentRange[payRangeIndex], chapterLevel);
                    xDataPrefs.Set("AnalyticsData", "TotalPayRangeIndexPrevious", payRangeIndex);
                }
            }
            else if (previousPayRangeIndex < payRangeIndex && !string.IsNullOrEmpty(chapterLevel))
            {
                PluginController.Instance.logEventWithSingleParam("Payment", string.Empty, PluginController.PaymentRange[payRangeIndex], chapterLevel);
                xDataPrefs.Set("AnalyticsData", "TotalPayRangeIndexPrevious", payRangeIndex);
            }
        }

        Loom.StartSingleThread(() => { }, System.Threading.ThreadPriority.Normal, true);

        HitDetection.Reset(false);
        // Set last, so Startup is true only once every step above has run.
        Startup = true;
    }

    private void SetLanguage()
    {
        xDataPrefs.Set("UserDocument", "isLocalized", true);
        DEBUG.LogInfoWithTag("Localization", UnityEngine.Application.systemLanguage.ToString());
        switch (UnityEngine.Application.systemLanguage)
        {
            //簡體中文
            case SystemLanguage.ChineseSimplified:
                Localization.language = "Chinese";
                break;
            //繁體中文
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                Localization.language = "Chinese_Traditional";
                break;
            //English
            case SystemLanguage.English:
            default:
                Localization.language = "English";
                break;
        }
    }

    /**
     * BACK - 1 Android Keycode
     */
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Data is saved on every back press, before any ad or prompt and even while the
            // tutorial is running.
            xDataPrefs.SaveAll(true);

            Action showQuitAlert = delegate
            {
                // While the tutorial runs, no quit prompt is shown, although the interstitial may
                // still be requested.
                if (!GameManager.IsGuiding)
                {
                    UIPopup.KillAll();
                    UIPopup.ShowAlert("msg-quit-game", result =>
                    {
                        if (result == UIPopupResult.OK)
                        {
                            DEBUG.Log("Application Quit.");
                            UnityEngine.Application.Quit();
                        }
                    }, "lb-quit-game");
                }
            };

            if (!GameManager.RemoveAds)
            {
                PluginController.Instance.ShowInterstitial(false);
            }
            showQuitAlert();
        }
    }

    private void OnApplicationPause(bool pause)
    {
    }
    // *************************************************************************************************************************
    #endregion
    // *************************************************************************************************************************
}
