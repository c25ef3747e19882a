/*
 * Wraps the Batch unlock plugin in one persistent Unity object that redeems codes, restores
 * purchases and applies any granted rewards to game state. Awake keeps the first instance and
 * attaches the plugin component. Start then subscribes the unlock event handlers, starts the
 * plugin and runs a one-time restore. Code redemptions and restores each have a busy flag and one
 * stored success/failure handler pair, which the matching plugin event calls once and then clears.
 * checkFeaturesAndResources both grants rewards and builds their localized text, and
 * GenerateMessage wraps that text in a congratulation message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Batch;
using UnityEngine;

public class BatchManager : MonoBehaviour
{
    public const string Tag = "Batch";
    public string ios_key;
    public string android_key;
    public string dev_ios_key;
    public string dev_android_key;
    
    /// <summary>
    /// Busy flags. Only the matching plugin success or failure event clears them, so until one
    /// arrives, every further request of that kind returns false.
    /// </summary>
    private bool isRedeeming;
    private bool isRestoring;
    /// <summary>
    /// One-shot callbacks supplied by the caller of the pending request. They are nulled after use
    /// so that a later event with no new request calls nothing.
    /// </summary>
    RedeemCodeSuccessHandler _OnRedeemCodeSuccessHandler = null;
    RedeemCodeFailedHandler _OnRedeemCodeFailedHandler = null;
    RestoreSuccessHandler _OnRestoreSuccessHandler = null;
    RestoreFailedHandler _OnRestoreFailedHandler = null;
    
    private static BatchManager instance;

    private Batch.BatchPlugin BatchPlugin;

    private void Awake()
    {
        // The implicit bool test on a Unity object is false once that object is destroyed.
        // Destroy(this) removes only this duplicate component, and the return keeps it from adding
        // a second plugin.
        if(instance)
        {
            Destroy(this);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        
        // Add the plugin
        BatchPlugin = gameObject.AddComponent<Batch.BatchPlugin>();
    }
    
    /// <summary>
    /// Initialize must run before AutoRestore, because the restore needs the restore handlers
    /// subscribed and the plugin started.
    /// </summary>
    private void Start()
    {
        Initialize();
        AutoRestore();
    }

    /// <summary>
    /// Handlers are attached before StartPlugin, so any event the plugin raises once started
    /// reaches them.
    /// </summary>
    private void Initialize()
    {
    	// Register for events you need
        BatchPlugin.Unlock.RedeemAutomaticOffer += OnRedeemAutomaticOffer;
        BatchPlugin.Unlock.RedeemURLCodeFound += OnRedeemURLCodeFound;
        BatchPlugin.Unlock.RedeemURLSuccess += OnRedeemURLSuccess;
        BatchPlugin.Unlock.RedeemURLFailed += OnRedeemURLFailed;
        BatchPlugin.Unlock.RedeemCodeSuccess += OnRedeemCodeSuccess;
        BatchPlugin.Unlock.RedeemCodeFailed += OnRedeemCodeFailed;
        BatchPlugin.Unlock.RestoreSuccess += OnRestoreSuccess;
        BatchPlugin.Unlock.RestoreFailed += OnRestoreFailed;

        // Create your configuration
        Batch.Config config = new Batch.Config();
        config.AndroidAPIKey = android_key;

        // Start Batch
        BatchPlugin.StartPlugin(config);

        DEBUG.LogInfoWithTag(Tag, string.Format("IsRunningInDevMode: {0}", BatchPlugin.IsRunningInDevMode));
    }

    private string encoding(string s)
    {
        string res = string.Empty;
        char[] chars = s.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = Convert.ToChar(chars[i] - 1);
            res += chars[i];
        }
        return res;
    }
    
    private string decoding(string s)
    {
        string res = string.Empty;
        char[] chars = s.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = Convert.ToChar(chars[i] + 1);
            res += chars[i];
        }
        return res;
    }
    
    #region Unlock


    /// <summary>
    /// Rewards are applied inside GenerateMessage. It returns null only when the offer holds no
    /// recognized feature or resource, and in that case no popup is shown.
    /// </summary>
    private void OnRedeemAutomaticOffer(Batch.Offer offer)
    {
        DEBUG.LogWithTag(Tag, string.Format("Automatic offer: {0}", offer.Reference));
        string message = GenerateMessage(offer);
        if(!string.IsNullOrEmpty(message)) belranex.UI.UIPopup.ShowMessage(message);
    }

    private void doRedeemAutomaticOffer()
    {
    }

    public static void RedeemAutomaticOffer()
    {
        if(instance)
        {
            instance.doRedeemAutomaticOffer();
        }
    }

    private void OnRedeemURLCodeFound(string code)
    {
    }

    private void OnRedeemURLSuccess(string code, Batch.Offer offer)
    {
    }

    private void OnRedeemURLFailed(string code, Batch.FailReason reason, Batch.CodeErrorInfo infos)
    {
    }

    /// <summary>
    /// isRedeeming is cleared only after the stored handler runs. A RedeemCode call made from
    /// inside that handler is therefore refused, which also keeps the nulling below from wiping a
    /// new handler.
    /// </summary>
    private void OnRedeemCodeSuccess(string code, Batch.Offer offer)
    {
        Handheld.StopActivityIndicator();
        if(_OnRedeemCodeSuccessHandler!=null)
        {
            _OnRedeemCodeSuccessHandler(code, offer);
            _OnRedeemCodeSuccessHandler = null;
        }
        isRedeeming = false;
    }

    private void OnRedeemCodeFailed(string code, Batch.FailReason reason, Batch.CodeErrorInfo infos)
    {
        Handheld.StopActivityIndicator();
        if(_OnRedeemCodeFailedHandler!=null)
        {
            _OnRedeemCodeFailedHandler(code, reason, infos);
            _OnRedeemCodeFailedHandler = null;
        }
        isRedeeming = false;
    }

    /// <summary>
    /// Returns false without touching the stored handlers while a redemption is pending. Otherwise
    /// it sets the flag, starts the activity indicator that both result handlers stop, and stores
    /// the handlers before RedeemCode so the result event finds them. Example: two quick calls give
    /// true and then false, and only the first call's handlers will run.
    /// </summary>
    private bool doRedeemCode(string code, RedeemCodeSuccessHandler onRedeemCodeSuccess, RedeemCodeFailedHandler onRedeemCodeFailed)
    {
        if(!isRedeeming)
        {
            isRedeeming = true;
        }
        else
        { 
            return false;
        }

        DEBUG.LogWithTag(Tag, string.Format("[RedeemCode][{0}]", code));
        Handheld.StartActivityIndicator();

        _OnRedeemCodeSuccessHandler = onRedeemCodeSuccess;
        _OnRedeemCodeFailedHandler = onRedeemCodeFailed;
        BatchPlugin.Unlock.RedeemCode(code);
        return true;
    }

    /// <summary>
    /// Forwards to the live instance. The return value tells the caller whether a request was
    /// actually started.
    /// </summary>
    public static bool RedeemCode(string code, RedeemCodeSuccessHandler onRedeemCodeSuccess, RedeemCodeFailedHandler onRedeemCodeFailed)
    {
        return instance.doRedeemCode(code, onRedeemCodeSuccess, onRedeemCodeFailed);
    }

    /// <summary>
    /// Same one-shot pattern as redemption, but restores show no activity indicator, so there is
    /// none to stop.
    /// </summary>
    private void OnRestoreSuccess(List<Batch.Feature> features)
    {
        if(_OnRestoreSuccessHandler != null)
        {
            _OnRestoreSuccessHandler(features);
            _OnRestoreSuccessHandler = null;
        }
        isRestoring = false;
    }

    private void OnRestoreFailed(Batch.FailReason reason)
    {
        if(_OnRestoreFailedHandler!=null)
        {
            _OnRestoreFailedHandler(reason);
            _OnRestoreFailedHandler = null;
        }
        isRestoring = false;
    }

    /// <summary>
    /// The frictionless flag only changes the log line, because Restore is called the same way
    /// either way. The busy rule is the same as in doRedeemCode.
    /// </summary>
    private bool doRestore(bool frictionless, RestoreSuccessHandler onRestoreSuccess, RestoreFailedHandler onRestoreFailed)
    {
        if(!isRestoring)
        {
            isRestoring = true;
        }
        else
        { 
            return false;
        }
        
        if(frictionless)
            DEBUG.LogWithTag(Tag, "[Restore][frictionless]");
        else
            DEBUG.LogWithTag(Tag, "[Restore]");
        _OnRestoreSuccessHandler = onRestoreSuccess;
        _OnRestoreFailedHandler = onRestoreFailed;
        BatchPlugin.Unlock.Restore();
        return true;
    }

    /// <summary>
    /// The PlayerPrefs flag is 0 until a restore succeeds. Success sets it to 1, so later launches
    /// skip the request, while failure leaves it at 0 and the next launch tries again. In the
    /// failure and already-done paths, onAutoRestore gets an empty list, so it only logs an empty
    /// result.
    /// </summary>
    private void AutoRestore()
    {
	    Action<List<Feature>> onAutoRestore = (List<Feature> features)=>{
		    DEBUG.LogWithTag(Tag, string.Format("Auto restore {0}",checkFeaturesAndResources(features,null)));
	    };
        if(PlayerPrefs.GetInt("TBAAutoRestore", 0) == 0)
            doRestore(true, (List<Batch.Feature> features)=>{
                DEBUG.LogWithTag(Tag, string.Format("[AutoRestore] Success: {0}", features.Count));
                onAutoRestore(features);
                PlayerPrefs.SetInt("TBAAutoRestore", 1);
            }, (FailReason reason)=>{
                DEBUG.LogWithTag(Tag, string.Format("[AutoRestore] Failed: {0}", reason));
                onAutoRestore(new List<Feature>());
            });
        else
        {
            DEBUG.LogWithTag(Tag, "[AutoRestore] Already auto restored.");

            onAutoRestore(new List<Feature>());
        }
    }
    
    /// <summary>
    /// Grants what it recognizes and returns one localized line per grant. REMOVEADS sets the
    /// ad-free flag, GEMS adds Quantity diamonds and COINS adds Quantity cash; other references add
    /// nothing. Null lists are skipped. Example: resources GEMS 50 and COINS 200 add 50 diamonds
    /// and 200 cash and return two lines. Every call grants again, because nothing records what was
    /// already applied.
    /// </summary>
    private static string checkFeaturesAndResources(List<Feature> features, List<Resource> resources, Dictionary<string, string> additionalParameters = null)
    {

        StringBuilder sb = new StringBuilder();

        if(features!=null)
        {
            features.ForEach((feature)=>{
                DEBUG.LogWithTag(Tag,"feature reference is:"+ feature.Reference);
                // A repeated REMOVEADS still appends its line even though the flag is already set,
                // so the message is not empty.
                if (feature.Reference == "REMOVEADS")
                {
                    DEBUG.LogWithTag(Tag, "remove ads when at batchManager:" + feature);
                    if (!GameManager.RemoveAds)
                    {
                        GameManager.RemoveAds = true;
                    }
                    
                    sb.AppendLine(Localization.Get("lb-ad-free"));

                    
                }
            });
        }

        if(resources!=null)
        {
            resources.ForEach((resource)=>{
                if (resource.Reference == "GEMS")
                {
                    GameManager.PlusOrMinusPlayerDiamond(resource.Quantity);
                    sb.AppendLine(Localization.Format("lb-diamonds",resource.Quantity));
                    DEBUG.LogWithTag(Tag,"resource reference is:"+resource.Reference+", amount is:"+resource.Quantity);
                }
                else if (resource.Reference == "COINS")
                {
                    GameManager.PlusOrMinusPlayerCash(resource.Quantity);
                    sb.AppendLine(Localization.Format("lb-coins",resource.Quantity));
                    DEBUG.LogWithTag(Tag,"resource reference is:"+resource.Reference+", amount is:"+resource.Quantity);
                }
            });
        }

        if(additionalParameters!=null)
        {
            foreach(KeyValuePair<string, string> item in additionalParameters)
            {
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Because it calls checkFeaturesAndResources, building the message also grants the offer, so
    /// calling it twice for one offer grants twice. When there is content, the message is the
    /// title, a blank line and the unlock text with the content inserted.
    /// </summary>
    public static string GenerateMessage(Batch.Offer offer)
    {
        string contentString = checkFeaturesAndResources(offer.Features, offer.Resources, offer.AdditionalParameters);
        if (!string.IsNullOrEmpty(contentString))
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Localization.Get("title-congrats"));
            sb.AppendLine(string.Empty);
            sb.AppendLine(Localization.Format("msg-UnlockSuccess",contentString));

            // The reference is lowercased first, so a match is found in any letter case.
            if (offer.Reference.ToLower().Contains("appgratis"))
            {
                sb.AppendLine(Localization.Get("msg-ThankAppGratis"));
            }

            return sb.ToString();
        }
        return null;
    }
    #endregion
}
