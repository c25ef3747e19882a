using UnityEngine;

namespace IAP
{
    /// <summary>
    /// The buy button of a store product, paid online or by SMS.
    /// </summary>
    public class IAPItem : IAPItemBase
    {
        public bool UseOnlinePay;

        /// <summary>True from the player's click until the store answers.</summary>
        public bool IsPurchasing { get; set; }

        public IAPInfo Info
        {
            get { return IAPInitialize.GetIAPInfo(SKU); }
        }

        public void Refresh()
        {
            throw new System.NotImplementedException();
        }
    }
}
