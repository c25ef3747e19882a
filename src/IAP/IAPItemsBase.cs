using System.Collections.Generic;
using belranex.UI;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// The store entries under this object: it asks the store about them and hands the store's
    /// answers to the handlers a subclass overrides. The answers come through delegates, so they
    /// still arrive when the component was removed after Awake.
    /// </summary>
    public class IAPItemsBase : MonoBehaviour
    {
        protected List<IAPItemBase> iapItems;

        protected virtual void Awake()
        {
            iapItems = new List<IAPItemBase>(GetComponentsInChildren<IAPItemBase>(true));
            iapItems.ForEach(item => item.onPurchaseFinished = PurchaseFinished);
            IAPInitialize.QueryInventory(iapItems.ConvertAll(item => item.SKU), QueryInventoryFinished);
        }

        /// <summary>The restore button's click: the store hands back what the player owns.</summary>
        public void Restore()
        {
            UIPopup.StartActivityIndicator();
            IAPInitialize.Restore(TransactionRestored, RestoreFinished);
        }

        protected virtual void QueryInventoryFinished(bool success, string error)
        {
        }

        protected virtual void PurchaseFinished(bool success, int code, string error, IAPItemBase item)
        {
        }

        protected virtual void RestoreFinished(bool success, string error)
        {
        }

        protected virtual void TransactionRestored(IAPInfo info)
        {
        }
    }
}
