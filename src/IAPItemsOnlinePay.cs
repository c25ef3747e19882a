/*
 * Online-pay store list that forwards every store callback to its IAPHandler. After an inventory
 * query it first registers its items as the online tab's list, so later restores can be matched
 * against them.
 */
using IAP;

public class IAPItemsOnlinePay : IAPItemsBase
{
	public IAPHandler iapHandler;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void QueryInventoryFinished(bool success, string error)
	{
		iapHandler.AddOnlinePay(iapItems);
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
