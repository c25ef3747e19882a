/*
 * SMS-pay store list that forwards store callbacks to its IAPHandler. Before registering its items
 * after an inventory query, it hides packs by SKU and carrier. Its Awake removes the component
 * right after the base setup runs.
 */
using IAP;
using System.Collections.Generic;

public class IAPItemsSMSPay : IAPItemsBase
{
	public IAPHandler iapHandler;

	protected override void Awake()
	{
		base.Awake();
		// Destroy takes effect at the end of the frame, after base.Awake has run.
		Destroy(this);
	}

	protected override void QueryInventoryFinished(bool success, string error)
	{
		// Only rows that are currently active are reconsidered, so a row hidden earlier stays
		// hidden.
		List<IAPItemBase> list = iapItems.FindAll(item => { return item.gameObject.activeSelf; });
		foreach (IAPItemBase item in list)
		{
			IAPItem iap = item.GetComponent<IAPItem>();
			switch (iap.SKU)
			{
			// CoinsPack11 and CoinsPack12 are never shown here; the other packs show only when
			// TTUtils.IMSI is not Operator.NONE.
			case IAPSKU.CoinsPack11:
			case IAPSKU.CoinsPack12:
				iap.gameObject.SetActive(false);
				break;
			default:
				iap.gameObject.SetActive(TTUtils.IMSI != Operator.NONE);
				break;
			}
		}
		// The full list, hidden rows included, is handed to the handler.
		iapHandler.AddSMSPay(iapItems);
		iapHandler.QueryInventoryFinished(success, error);
	}
	
	protected override void PurchaseFinished(bool success, int code, string error, IAP.IAPItemBase item)
	{
		iapHandler.PurchaseFinished(success, code, error, item);
	}
	
	protected override void RestoreFinished(bool success, string error)
	{
		iapHandler.RestoreFinished(success, error);
	}
	
	protected override void TransactionRestored(IAPInfo info)
	{
		iapHandler.TransactionRestored(info);
	}
}
