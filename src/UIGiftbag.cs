/*
 * A timed gift-pack sale popup. ShowGifbag activates the panel, hides all pack visuals and plays
 * the open tween, whose callback picks the pack type (from the argument or GameManager) and fills
 * title, prices, rewards and a countdown. Buying maps the type to an IAP SKU, closes the popup and
 * shows a spinner; BuyDone then grants the pack's cash, diamonds and weapons, or on failure
 * reopens the popup with the same argument. The countdown covers 48 hours from the stored start
 * time and refreshes every 30 frames.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IAP;
using belranex.UI;
using DG.Tweening;

public class UIGiftbag : MonoBehaviour
{
    public GameObject Model1, Model2, Model3;
    public GameObject ItemList1, ItemList2, ItemList3;
    public UILabel TitleLabel, TimeLabel, OldPrice, NewPrice;
    public GiftbagList GiftbagList;

    // 禮包類別
    private int? idx;
    private int _type;
    // 結束時間
    private long _time;

    /// <summary>
    /// Indexed directly by type, so entry 0 serves type 0 and a type outside 0–3 makes indexing
    /// throw.
    /// </summary>
    private List<string> oldprice_intl = new List<string>(){
        @"$0.00",       // Zero
        @"$4.99",       // Type 1
        @"$19.99",      //Type 2
        @"$49.99"       //Type 3
    };

    private List<string> oldprice = new List<string>(){
        @"￥0",      // Zero
        @"￥10",     // Type 1
        @"￥130",    //Type 2
        @"￥272" //Type 3
    };

	/// <summary>
	/// Holds a cash and a diamond count per pack: type k uses indices 2k-2 and 2k-1 in BuyDone.
	/// BuyDone drops the first character and the commas before parsing, so each entry must be one
	/// character followed by digits and commas.
	/// </summary>
	private List<string> _goldGemNumber_intl = new List<string>(){
        @"x10,000",
        @"x100",
        @"x28,000",
        @"x200",
        @"x60,000",
        @"x300"
    };

	private List<string> _goldGemNumber = new List<string>(){
        @"x6,000",
        @"x0",
        @"x10,000",
        @"x0",
        @"x18,000",
        @"x0"
    };

    private UIPanel panel;
    private UITweenSpecial tweens;
    /// <summary>
    /// Because the object is deactivated here, Start runs only later, on the first activation by
    /// ShowGifbag.
    /// </summary>
    void Awake()
    {
        panel = GetComponent<UIPanel>();
        tweens = gameObject.AddComponent<UITweenSpecial>();
        panel.alpha = 0f;
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Start fills the view once from GameManager; the open tween's callback then calls
        // refreshView, which may replace these values using idx.
        _type = GameManager.GiftType;
        _time = GameManager.GiftTime;

        SetValue();
    }

    /// <summary>
    /// 依據禮包商品設置單行折扣文字
    /// </summary>
    private void SetValue()
    {
        // The key is built from the type, e.g. type 2 gives "giftbag-title-type2".
        TitleLabel.text = Localization.Get("giftbag-title-type" + _type);
        OldPrice.text = oldprice_intl[_type];
GiftbagList.SetValue(_goldGemNumber_intl);

        // A type outside 1–3 leaves NewPrice showing its previous text.
        switch (_type)
        {
            case 1:
                NewPrice.text = IAPInitialize.GetIAPInfo(IAPSKU.SalePack1).Details.Price;
                break;
            case 2:
                NewPrice.text = IAPInitialize.GetIAPInfo(IAPSKU.SalePack2).Details.Price;
                break;
            case 3:
                NewPrice.text = IAPInitialize.GetIAPInfo(IAPSKU.SalePack3).Details.Price;
                break;
        }
        //設置時間
        SetTimeLabel();

        Model1.SetActive(_type == 1);
        Model2.SetActive(_type == 2);
        Model3.SetActive(_type == 3);

        ItemList1.SetActive(_type == 1);
        ItemList2.SetActive(_type == 2);
        ItemList3.SetActive(_type == 3);
    }

    public void clearModel()
    {
        Model1.SetActive(false);
        Model2.SetActive(false);
        Model3.SetActive(false);

        ItemList1.SetActive(false);
        ItemList2.SetActive(false);
        ItemList3.SetActive(false);
    }

    private void SetTimeLabel()
    {
        // 172800 seconds is 48 hours; _time is in DateTime ticks, so elapsed ticks divided by
        // 10,000,000 give seconds. E.g. 3661 seconds left shows "01:01:01"; once expired it clamps
        // to "00:00:00".
        long timeGap = 172800 - (DateTime.UtcNow.Ticks - _time) / 10000000;

        if (timeGap < 0)
        {
            timeGap = 0;
        }
        TimeLabel.text = (timeGap / 3600).ToString("00") + ":" + (timeGap % 3600 / 60).ToString("00") + ":" + (timeGap % 60).ToString("00");
    }

    void Update()
    {
        // The label updates every 30 frames, so it can lag by up to 30 frames.
        if (Time.frameCount % 30 == 0)
        {
            SetTimeLabel();
        }
    }

    public void OnBtnCloseClick()
    {
        // UIPopup is told first; the panel is hidden only after the close tween finishes.
        UIPopup.closeGiftbag();
        tweens.Play(false, () =>
        {
            panel.alpha = 0f;
            gameObject.SetActive(false);
        });
    }

    public void OnBtnBuyClick()
    {	
        IAPSKU sku;
        
        switch (_type)
        {          
            case 1:
                sku = IAPSKU.SalePack1;
                break;
            case 2:
                sku = IAPSKU.SalePack2;
                break;
            case 3:
                sku = IAPSKU.SalePack3;
                break;
            default:
                return;
        }

        // Only when Purchase returns true is the popup closed and the spinner shown; BuyDone stops
        // the spinner.
        if (IAPInitialize.Purchase(sku, BuyDone))
        {
            OnBtnCloseClick();
            UIPopup.StartActivityIndicator("msg-purchasing");
        }
    }

    public void BuyDone(IAPSKU sku, bool result, int errorCode, string errorMsg)
    {
        UIPopup.StopActivityIndicator();
		// Rewards are always read from the international list. func turns "x28,000" into "28,000",
		// then "28000", then 28000.
		var _goldGem = _goldGemNumber_intl;

		System.Func<string, int> func = (nString) =>
        {
			return int.Parse(nString.Substring(1).Replace(",",string.Empty));
        }; 

        if(result)
        {
            UIPopup.ShowMessage("msg-purchase-succeed", null, null);

			int needUpdateGunCount = 0;

			switch (sku)
			{
				case IAPSKU.SalePack1:
					GameManager.PlusOrMinusPlayerCash(func(_goldGem[0]));
					GameManager.PlusOrMinusPlayerDiamond(func(_goldGem[1]));
					
					var gun1 = ItemsDataBase.Instance.GetGunByPName("zhuqiang06");

					// An owned weapon yields 5 fragments instead; an unowned one is unlocked and
					// counts once toward the Main/Weapon mission.
					if (gun1.IsPurchased)
					{
						gun1.CurrentFragments += 5;
					}
					else
					{
						gun1.IsPurchased = true;
						MissionController.Instance.Collect(MissionController.MissionGroup.Main,MissionController.MissionName.Weapon,1);
					}
			
					// With GiftTime at 0, a later view using it computes an elapsed time far
					// beyond 48 hours, so the countdown reads zero.
					GameManager.GiftTime = 0;
					break;
				case IAPSKU.SalePack2:
					GameManager.PlusOrMinusPlayerCash(func(_goldGem[2]));
					GameManager.PlusOrMinusPlayerDiamond(func(_goldGem[3]));
		
					var gun2 = ItemsDataBase.Instance.GetGunByPName("zhuqiang09");

					if (gun2.IsPurchased)
					{
						gun2.CurrentFragments += 5;
					}
					else
					{
						gun2.IsPurchased = true;
						needUpdateGunCount++;
					}


					var gun3 = ItemsDataBase.Instance.GetGunByPName("fuqiang02");

					if (gun3.IsPurchased)
					{
						gun3.CurrentFragments += 5;
					}
					else
					{
						gun3.IsPurchased = true;
						needUpdateGunCount++;
					}

					// Mission progress is reported once with the number of newly unlocked weapons
					// (0–2) and skipped when both were already owned.
					if(needUpdateGunCount > 0)
					{
						MissionController.Instance.Collect(MissionController.MissionGroup.Main,MissionController.MissionName.Weapon,needUpdateGunCount);
					}
					
					GameManager.GiftTime = 0;
					break;
				case IAPSKU.SalePack3:
					GameManager.PlusOrMinusPlayerCash(func(_goldGem[4]));
					GameManager.PlusOrMinusPlayerDiamond(func(_goldGem[5]));

					var gun4 = ItemsDataBase.Instance.GetGunByPName("zhuqiang13");
					
					if (gun4.IsPurchased)
					{
						gun4.CurrentFragments += 5;
					}
					else
					{
						gun4.IsPurchased = true;
						needUpdateGunCount++;
					}

					var gun5 = ItemsDataBase.Instance.GetGunByPName("fuqiang05");
					
					if (gun5.IsPurchased)
					{
						gun5.CurrentFragments += 5;
					}
					else
					{
						gun5.IsPurchased = true;
						needUpdateGunCount++;
					}
				
					if(needUpdateGunCount > 0)
					{
						MissionController.Instance.Collect(MissionController.MissionGroup.Main,MissionController.MissionName.Weapon,needUpdateGunCount);
					}
					
					GameManager.GiftTime = 0;
					break;
			}
        }
        else
        {
            UIPopup.ShowMessage("msg-purchase-failed", null, null);
            DEBUG.LogWarning("IAP failed code:" + errorCode);
            DEBUG.LogWarning("IAP failed msg:" + errorMsg);
            // Reopens with the same idx so the same pack can be tried again.
            UIPopup.ShowGiftBag(idx);
        }
    }

    /// <summary>
    /// With idx set, _time 0 makes the countdown read "00:00:00", since elapsed ticks far exceed 48
    /// hours.
    /// </summary>
    public void refreshView()
    {
        if(idx != null){
            _type = (int)idx;
            _time = 0;
        }
        else
        {
            _type = GameManager.GiftType;
            _time = GameManager.GiftTime;
        }
        SetValue();
    }

    /// <summary>
    /// Order matters: tweens are initialised before playing, clearModel hides the previous pack's
    /// visuals during the open animation, and refreshView runs only after the tween completes.
    /// </summary>
    public void ShowGifbag(int? idx)
    {
        this.idx = idx;
        gameObject.SetActive(true);
        panel.alpha = 1f;
        tweens.Initialize();
        clearModel();
        tweens.Play(true, () =>
        {
            refreshView();
        });
    }
}
