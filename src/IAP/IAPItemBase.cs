using UnityEngine;

namespace IAP
{
    /// <summary>
    /// A store entry of the shop page.
    /// </summary>
    public class IAPItemBase : MonoBehaviour
    {
        public IAPSKU SKU;

        /// <summary>Where the store's answer to this entry's purchase goes; set by the IAPItemsBase above it.</summary>
        internal System.Action<bool, int, string, IAPItemBase> onPurchaseFinished;
    }
}
