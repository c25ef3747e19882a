/*
 * Runs Tapjoy's offer wall and rewarded video as the game's single IAdsManager, which Awake
 * registers with PluginController. Init subscribes to the SDK and placement events. Once
 * connected, it queries the currency balance and preloads the video placement. Every placement
 * dismiss also queries the balance, and a positive balance is spent in full and credited as cash.
 * Fields set in the dismiss and connect handlers (shouldShowAddDialog, isOffwall, videoCompleted)
 * decide whether that credit shows a popup or counts a mission. The video reward itself is chosen
 * at dismiss time from videoCompleted and the static videoType.
 */
using UnityEngine;

public class TapjoyManager : MonoBehaviour, IAdsManager {

	/// <summary>
	/// Set by ShowRewardVideo and read when the video is dismissed to choose the reward.
	/// </summary>
	public static int videoType;
	/// <summary>
	/// Created lazily on first use and then reused for later requests.
	/// </summary>
	public static TapjoyUnity.TJPlacement placement_OfferWall;
	public static TapjoyUnity.TJPlacement placement_Video;

	private static IAdsManager mInstance;
	private bool isOffwall = false;
	public string OfferWallPlacement = "Click_StoreTask";
	public string VideoPlacement = "VideoBtn";

	/// <summary>
	/// True after a connect or an offer-wall close and false after a video close. It decides
	/// whether a currency credit shows a reward popup.
	/// </summary>
	private bool shouldShowAddDialog = true;
	/// <summary>
	/// The amount sent to the last SpendCurrency call. The spend response credits this value
	/// instead of the balance it receives.
	/// </summary>
	private int spendingAmount = 0;
	private bool videoCompleted = false;


	public static IAdsManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// The first instance is kept and registered as PluginController's video ads manager. Later
    /// copies destroy their whole GameObject.
    /// </summary>
    void Awake() {
        if (mInstance == null) {
			mInstance = this;
			PluginController.Instance.VideoAdsManager = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

	void Start () {
		Init();
	}

	/// <summary>
	/// Handlers are added to static events, so calling Init more than once would attach each one
	/// again and make every event run it repeatedly.
	/// </summary>
	public void Init()
	{
		TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		TapjoyUnity.Tapjoy.OnVideoStart += HandleOnVideoStart;
		TapjoyUnity.Tapjoy.OnVideoError += HandleOnVideoError;
		TapjoyUnity.Tapjoy.OnVideoComplete += HandleOnVideoComplete;
		TapjoyUnity.Tapjoy.OnViewWillOpen += HandleOnViewWillOpen;
		TapjoyUnity.Tapjoy.OnViewWillClose += HandleOnViewWillClose;
		TapjoyUnity.Tapjoy.OnViewDidOpen += HandleOnViewDidOpen;
		TapjoyUnity.Tapjoy.OnViewDidClose += HandleOnViewDidClose;
		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleOnGetCurrencyBalanceResponse;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += HandleOnSpendCurrencyResponse;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure += HandleOnSpendCurrencyResponseFailure;
		TapjoyUnity.Tapjoy.OnEarnedCurrency += HandleOnEarnedCurrency;
		TapjoyUnity.Tapjoy.OnOffersResponse += HandleOnOffersResponse;
		TapjoyUnity.Tapjoy.OnOffersResponseFailure += HandleOnOffersResponseFailure;
		TapjoyUnity.TJPlacement.OnRequestSuccess += HandleOnPlacementRequestSuccess;
		TapjoyUnity.TJPlacement.OnRequestFailure += HandleOnPlacementRequestFailure;
		TapjoyUnity.TJPlacement.OnContentReady += HandleOnPlacementContentReady;
		TapjoyUnity.TJPlacement.OnContentShow += HandleOnPlacementContentShow;
		TapjoyUnity.TJPlacement.OnContentDismiss += HandleOnPlacementContentDismiss;
		TapjoyUnity.TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
		TapjoyUnity.TJPlacement.OnRewardRequest += HandleOnRewardRequest;
	}
	
	void HandleOnOffersResponseFailure (string error)
	{
		DEBUG.LogWithTag("Tapjoy", "HandleOnOffersResponseFailure:"+error);
	}

	void HandleOnOffersResponse ()
	{
		DEBUG.LogWithTag("Tapjoy", "HandleOnOffersResponse: success");
	}

	void HandleOnGetCurrencyBalanceResponse (string currencyName, int amount)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Tapjoy get currency callback:" + currencyName + "," + amount);

		// Zero or negative balances grant nothing. The full balance is spent, and credited locally
		// as cash once the spend succeeds.
		if(amount >0)
		{
			spendingAmount = amount;
			TapjoyUnity.Tapjoy.SpendCurrency(amount);
		}
	}
	

	void HandleOnSpendCurrencyResponseFailure (string errorMessage)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Fail to spend currency:" + errorMessage);
	}

	/// <summary>
	/// Example: a balance of 30 is spent in full, and on success 30 cash is credited, with a popup
	/// of 30 when shouldShowAddDialog is true.
	/// </summary>
	void HandleOnSpendCurrencyResponse (string currencyName, int balance)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Spend currency success:" + balance);
		// The daily Tapjoy mission counts once per offer-wall close because isOffwall is reset here.
		int amount = spendingAmount;
		if(shouldShowAddDialog)
			belranex.UI.UIPopup.ShowReward(belranex.UI.UIPopup.Type.FreeReward, string.Empty, amount, 0, amount);

		if(isOffwall)
		{
			MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.Tapjoy, 1);
			isOffwall = false;
		}

		GameManager.PlusOrMinusPlayerCash (amount);
	}

	void HandleOnEarnedCurrency (string currencyName, int amount)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Tapjoy earned reward callback:" + currencyName + "," + amount);
	}

	void HandleOnViewDidClose (int type)
	{

	}

	void HandleOnViewWillClose (int type)
	{

	}

	void HandleOnViewDidOpen (int type)
	{

	}

	void HandleOnViewWillOpen (int type)
	{

	}

	void HandleOnVideoComplete ()
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Vide complete");
		videoCompleted = true;
	}
	

	void HandleOnVideoError (string error)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Vide error");
	}

	void HandleOnVideoStart ()
	{
		DEBUG.LogInfoWithTag("Tapjoy", "Vide start");
	}

	/// <summary>
	/// Resets shouldShowAddDialog so currency found right after connecting is shown in a popup. It
	/// also requests video content early, so ShowRewardVideo can play at once later.
	/// </summary>
	void HandleOnConnectSuccess ()
	{
		if (!TapjoyUnity.Tapjoy.IsConnected)
			return;

		shouldShowAddDialog = true;
		TapjoyUnity.Tapjoy.GetCurrencyBalance();
		if (placement_Video == null)
		{
			placement_Video = TapjoyUnity.TJPlacement.CreatePlacement(VideoPlacement);
		}
		if (placement_Video != null)
		{
			placement_Video.RequestContent();
		}
		DEBUG.LogInfoWithTag("Tapjoy", "Tapjoy connect success");
	}

	void HandleOnConnectFailure ()
	{
		DEBUG.LogWithTag("Tapjoy", "Tapjoy connect failure");
	}

	/// <summary>
	/// When there is no content, the indicator started by ShowOfferWall is stopped here so it does
	/// not stay on screen.
	/// </summary>
	void HandleOnPlacementRequestSuccess (TapjoyUnity.TJPlacement placement)
	{
		if (placement.IsContentAvailable())
		{
			DEBUG.LogInfoWithTag("Tapjoy", "Content available for " + placement.GetName());
		}
		else
		{
			belranex.UI.UIPopup.StopActivityIndicator();
			DEBUG.LogInfoWithTag("Tapjoy", "C#: No content available for " + placement.GetName());
		}
	}

	void HandleOnPlacementRequestFailure (TapjoyUnity.TJPlacement placement, string error)
	{
		belranex.UI.UIPopup.StopActivityIndicator();
		DEBUG.LogInfoWithTag("Tapjoy", string.Format("HandleOnPlacementRequestFailure({0}, {1})", placement.GetName(), error));
	}

	/// <summary>
	/// The video placement is only preloaded here and is played by ShowRewardVideo, so it returns
	/// early. Any other placement, such as the offer wall, is shown as soon as it is ready.
	/// </summary>
	void HandleOnPlacementContentReady (TapjoyUnity.TJPlacement placement)
	{
		belranex.UI.UIPopup.StopActivityIndicator();
		if (placement.GetName().Equals(VideoPlacement))
			return;
		
		if (placement.IsContentAvailable())
		{
			placement.ShowContent();
		}
		else
		{
			DEBUG.LogInfoWithTag("Tapjoy", "C#: No content for " + placement.GetName());
		}
	}

	void HandleOnPlacementContentShow (TapjoyUnity.TJPlacement placement)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "C#: HandlePlacementContentShow");
	}

	/// <summary>
	/// Clearing shouldShowAddDialog first makes the currency credit after a video silent. For the
	/// video, it requests the next video at once, then either grants the shop's extra coins and
	/// diamonds with a popup or opens a treasure box. Any other placement turns the popup back on
	/// and marks isOffwall so the spend response counts the daily mission. Both paths end with a
	/// balance query, which starts the spend-and-credit chain.
	/// </summary>
	void HandleOnPlacementContentDismiss (TapjoyUnity.TJPlacement placement)
	{
		shouldShowAddDialog = false;
		if (placement.GetName().Equals("VideoBtn"))
		{
			placement_Video.RequestContent();
			// A video closed before its end pays nothing.
			if (videoCompleted)
			{
				MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.Video, 1);

				if (videoType == (int)PluginController.VideoType.AngelShop)
				{
					belranex.UI.UIPopup.ShowReward(belranex.UI.UIPopup.Type.FreeReward, Localization.Get("msg-DoubleReward"), PluginController.extraCoins, PluginController.extraDiamonds);
					
					GameManager.PlusOrMinusPlayerCash(PluginController.extraCoins);
					GameManager.PlusOrMinusPlayerDiamond(PluginController.extraDiamonds);	
				}
				else
				{
					belranex.UI.UIDropDown.Show(Localization.Get("lb-RewardComming"));
					belranex.UI.UITreasureBox.Show(belranex.UI.TreasureBoxType.Undefined);
				}
			}
			
			videoCompleted = false;
			isOffwall = false;
		}
		else
		{
			shouldShowAddDialog = true;
			isOffwall = true;

		}

		TapjoyUnity.Tapjoy.GetCurrencyBalance ();
	}

	/// <summary>
	/// Marks the request as handled without granting anything here.
	/// </summary>
	void HandleOnPurchaseRequest (TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest actionRequest, string productId)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "C#: HandleOnPurchaseRequest");
		actionRequest.Completed();
	}

	void HandleOnRewardRequest (TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest actionRequest, string itemId, int quantity)
	{
		DEBUG.LogInfoWithTag("Tapjoy", "C#: HandleOnRewardRequest");
		actionRequest.Completed();
	}

	void OnDestroy()
	{
		//Call this on GameObject/script unload.
		TapjoyUnity.TJPlacement.OnContentDismiss -= HandleOnPlacementContentDismiss;
		TapjoyUnity.TJPlacement.OnContentReady -= HandleOnPlacementContentReady;
		TapjoyUnity.TJPlacement.OnContentShow -= HandleOnPlacementContentShow;
		TapjoyUnity.TJPlacement.OnRequestFailure -= HandleOnPlacementRequestFailure;
		TapjoyUnity.TJPlacement.OnRequestSuccess -= HandleOnPlacementRequestSuccess;
		TapjoyUnity.TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
		TapjoyUnity.TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
	}

	#region IAdsManager implementation

	/// <summary>
	/// Returns without effect when not connected. Otherwise it starts the activity indicator, which
	/// the request or content handlers stop. The wall itself is shown in
	/// HandleOnPlacementContentReady.
	/// </summary>
	public void ShowOfferWall ()
	{
		DEBUG.LogInfoWithTag("Chartboost", "show reward video");
		if (!TapjoyUnity.Tapjoy.IsConnected)
			return;
		
		belranex.UI.UIPopup.StartActivityIndicator();
		
		if (placement_OfferWall == null)
		{
			placement_OfferWall = TapjoyUnity.TJPlacement.CreatePlacement(OfferWallPlacement);
		}
		if (placement_OfferWall != null)
		{
			placement_OfferWall.RequestContent();
		}
	}

	/// <summary>
	/// videoType is stored before showing so the dismiss handler can read it. It returns true only
	/// when preloaded content is shown now. Otherwise it requests content and returns false, so the
	/// caller may try again once the request completes.
	/// </summary>
	public bool ShowRewardVideo (int type)
	{
		videoType = type;
		if (placement_Video == null)
		{
			placement_Video = TapjoyUnity.TJPlacement.CreatePlacement(VideoPlacement);
		}
		if (placement_Video != null)
		{
			if (placement_Video.IsContentAvailable())
			{
				placement_Video.ShowContent();
				return true;
			}
			else
			{
				placement_Video.RequestContent();
			}
		}
			
		return false;
	}

	public void ShowBanner ()
	{
	
	}

	public void HideBanner ()
	{

	}

	public void ShowInterstitial (bool IsLauch)
	{
	
	}

	public void ShowMoreGames ()
	{
	
	}

	#endregion
}
