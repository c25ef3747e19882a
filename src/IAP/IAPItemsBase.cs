using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// The store entries under this object: it asks the store about them and hands the store's
    /// answers to the handlers a subclass overrides.
    /// </summary>
    public class IAPItemsBase : MonoBehaviour
    {
        protected List<IAPItemBase> iapItems;

        protected virtual void Awake()
        {
            iapItems = new List<IAPItemBase>(GetComponentsInChildren<IAPItemBase>(true));
            throw new System.NotImplementedException();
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
