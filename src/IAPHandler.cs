/*
 * Coordinates the purchase screen's two tabs, online pay and SMS pay. The store item lists hand it
 * their items and forward query, purchase and restore results here. Awake must run before those
 * calls, because it creates the item lists and installs Sort as the custom order of both grids. A
 * successful purchase or a restored transaction goes through OnPurchased, which grants the
 * product, feeds mission progress and refreshes both tabs.
 */
using IAP;
using System.Collections.Generic;
using belranex.UI;
using CydeRo;
using UnityEngine;

public class IAPHandler : MonoBehaviour
{
	public GameObject goTab;

	public UIToggle tglOnlinePay;
	public UIToggle tglSMSPay;

    public UIGrid gridOnlinePay;
	public UIGrid gridSMSPay;
	public UIScrollView viewOnlinePay;
	public UIScrollView viewSMSPay;

	private List<IAPItemBase> iapItemsOnlinePay;
	private List<IAPItemBase> iapItemsSMSPay;

	/// <summary>
	/// Display rank of IAP rows by SKU; a SKU missing from this list gets IndexOf -1 and so sorts
	/// ahead of every listed one.
	/// </summary>
	private static List<IAPSKU> sortIAP = new List<IAPSKU>() {
		IAPSKU.RemoveAds,
        IAPSKU.CoinsPack7, IAPSKU.CoinsPack11,
        IAPSKU.CoinsPack5, IAPSKU.CoinsPack6, IAPSKU.CoinsPack12,
        IAPSKU.CoinsPack4, IAPSKU.CoinsPack3, IAPSKU.CoinsPack2
	};

	/// <summary>
	/// Display rank of free-item rows, compared by list index in the same way.
	/// </summary>
	private static List<FreeItemType> sortFree = new List<FreeItemType>()
	{
		FreeItemType.Batch,
		FreeItemType.Tapjoy,
		FreeItemType.Video,
        FreeItemType.SalePack3,
        FreeItemType.SalePack2,
        FreeItemType.SalePack1
    };

	void Awake()
	{
		goTab.SetActive(false);
        gridOnlinePay.onCustomSort = new System.Comparison<Transform>(Sort);
		gridSMSPay.onCustomSort = new System.Comparison<Transform>(Sort);
        iapItemsOnlinePay = new List<IAPItemBase>();
		iapItemsSMSPay = new List<IAPItemBase>();
	}

	public void AddOnlinePay(List<IAPItemBase> iapsItems)
	{
		iapItemsOnlinePay.Clear();
		iapItemsOnlinePay.AddRange(iapsItems);
	}

	public void AddSMSPay(List<IAPItemBase> iapsItems)
	{
		iapItemsSMSPay.Clear();
		iapItemsSMSPay.AddRange(iapsItems);
	}

	/// <summary>
	/// Chooses the online tab when online pay is available, otherwise SMS; if neither is available
	/// the toggles are left as they are.
	/// </summary>
	public void firstOnlinePay()
	{
		if (IAPInitialize.CanUseOnlinePay)
		{
			tglOnlinePay.value = true;
			tglSMSPay.value = false;
		}
		else if (IAPInitialize.CanUseSMSPay)
		{
			tglOnlinePay.value = false;
			tglSMSPay.value = true;
		}
	}

	/// <summary>
	/// Same choice as firstOnlinePay, with SMS preferred.
	/// </summary>
	public void firstSMSPay()
	{
		if (IAPInitialize.CanUseSMSPay)
		{
			tglOnlinePay.value = false;
			tglSMSPay.value = true;
		}
		else if (IAPInitialize.CanUseOnlinePay)
		{
			tglOnlinePay.value = true;
			tglSMSPay.value = false;
		}
	}

	public void QueryInventoryFinished(bool success, string error)
	{
		if (success)
        {
			Refresh();
		}
	}

	public void PurchaseFinished(bool success, int code, string error, IAPItemBase item)
	{
		IAPItem iap = (IAPItem)item;
		// A result for an item not marked as purchasing is ignored, so a stray or repeated
		// callback grants nothing.
		if (!iap.IsPurchasing) { return; }
		try
		{
			UIPopup.StopActivityIndicator();
			if (success)
			{
				OnPurchased(item, false, true);
				// Re-sends OnEnable to everything under the first child so those components rerun
				// their enable logic after the grant.
				transform.GetChild(0).BroadcastMessage("OnEnable", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				UIPopup.ShowMessage("msg-purchase-failed");
			}
		}
		finally
		{
			// Cleared in finally so the item leaves the purchasing state even if granting throws.
			iap.IsPurchasing = false;
		}
	}

	public void RestoreFinished(bool success, string error)
	{
		UIPopup.StopActivityIndicator();
		UIPopup.ShowMessage(success ? "msg-restore-succeed" : "msg-restore-failed");
	}

	public void TransactionRestored(IAPInfo info)
	{
		// Restores are matched only against online-pay items; a SKU with no matching row is
		// ignored.
		IAPItemBase itemBase = iapItemsOnlinePay.Find(i => {
			return i.SKU == info.SKU;
		});
		if (itemBase != null)
		{
			OnPurchased(itemBase, true, true);
		}
	}

	private void Refresh()
	{
		iapItemsOnlinePay.ForEach(iap => { ((IAPItem)iap).Refresh(); });
		iapItemsSMSPay.ForEach(iap => { ((IAPItem)iap).Refresh(); });
		gridOnlinePay.Reposition();
		gridSMSPay.Reposition();
		viewOnlinePay.ResetPosition();
		viewSMSPay.ResetPosition();
	}
	
	/// <summary>
	/// Comparison used by both grids. Two IAP rows order by SKU rank, with online before SMS when
	/// the SKU is equal. Two free rows order by sortFree rank. An IAP row sorts after any non-IAP
	/// row.
	/// </summary>
	public static int Sort(Transform a, Transform b)
	{
		IAPItem iapa = a.GetComponent<IAPItem>();
		IAPItem iapb = b.GetComponent<IAPItem>();
		FreeItem freea = a.GetComponent<FreeItem>();
		FreeItem freeb = b.GetComponent<FreeItem>();
		if (iapa && iapb)
        {
			if (iapa.SKU == iapb.SKU)
            {
                if (iapa.UseOnlinePay)
                {
                    if (!iapb.UseOnlinePay) return -1;
                }
                else
                {
                    if (iapb.UseOnlinePay) return 1;
                }
                return 0;
			}
			// For example, CoinsPack7 (index 1) against CoinsPack4 (index 6) gives 1-6 = -5, so
			// CoinsPack7 comes first.
			return sortIAP.IndexOf(iapa.Info.SKU) - sortIAP.IndexOf(iapb.Info.SKU);
		}
        else if (freea && freeb)
        {
			return sortFree.IndexOf(freea.FreeType) - sortFree.IndexOf(freeb.FreeType);
		}
        else if (iapa && !iapb)
        {
			return 1;
		}
        else if (!iapa && iapb)
        {
			return -1;
		}
		return 0;
	}

	private void OnPurchased(IAPItemBase item, bool quiet, bool refresh)
	{
		IAPItem iap = (IAPItem)item;
		switch (iap.SKU)
		{
		// Sets the ad-removal flag and hides this row.
		case IAPSKU.RemoveAds:
			GameManager.RemoveAds = true;
			iap.gameObject.SetActive(false);
			break;
		case IAPSKU.VIP:
			break;
		case IAPSKU.RecoverStamina:
		default:
			// RecoverStamina and every SKU not listed above grant diamonds, with the amount
			// derived from the product's store title through ToNumericString.
			int diamond = iap.Info.Details.Title.ToNumericString().Numeric;
			// A pending double bonus is used up by this one purchase: 30 diamonds with IAPDouble
			// set grants 60 and clears the flag.
			if (GameManager.IAPDouble) {
				GameManager.IAPDouble = false;
				GameManager.PlusOrMinusPlayerDiamond (diamond * 2);
			} else {
				GameManager.PlusOrMinusPlayerDiamond (diamond);
			}
			DEBUG.Log("Purchase success:" + diamond);

			// Main mission progress counts the base diamonds, not the doubled amount.
			MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Iap, diamond, string.Empty);
			// A purchase of 60 or more diamonds also adds one to the daily Iap mission, passing
			// "60" as its extra value.
			if(diamond >= 60)
			{
				MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.Iap, 1, 60.ToString());
			}
			break;
		}
		// Restores pass quiet as true, so only real purchases show the success popup.
		if (!quiet) { UIPopup.ShowMessage("msg-purchase-succeed"); }
		if (refresh) { Refresh(); }
	}
}
