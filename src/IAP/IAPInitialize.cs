using System;

namespace IAP
{
    /// <summary>
    /// The game's door to the platform store.
    /// </summary>
    public static class IAPInitialize
    {
        public static bool CanUseOnlinePay
        {
            get { throw new NotImplementedException(); }
        }

        public static bool CanUseSMSPay
        {
            get { throw new NotImplementedException(); }
        }

        public static IAPInfo GetIAPInfo(IAPSKU sku)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Starts buying the product; false when the store cannot take the order. The callback gets
        /// the SKU, whether it was paid, and the store's error code and message.
        /// </summary>
        public static bool Purchase(IAPSKU sku, Action<IAPSKU, bool, int, string> callback)
        {
            throw new NotImplementedException();
        }
    }
}
