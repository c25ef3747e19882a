using System;
using System.Collections.Generic;
using Store;

namespace IAP
{
    /// <summary>
    /// The game's door to the platform store. A product's id is the name of its SKU.
    /// </summary>
    public static class IAPInitialize
    {
        public static bool CanUseOnlinePay
        {
            get { return BillingClient.IsBillingSupported; }
        }

        /// <summary>Carrier billing needs a SIM card of a known operator.</summary>
        public static bool CanUseSMSPay
        {
            get { return TTUtils.IMSI != Operator.NONE; }
        }

        /// <summary>The store's title and price of the product; null when the store doesn't sell it.</summary>
        public static IAPInfo GetIAPInfo(IAPSKU sku)
        {
            Product product = BillingClient.GetProduct(sku.ToString());
            if (product == null) return null;
            return new IAPInfo { SKU = sku, Details = new IAPInfo.ProductDetails { Title = product.Title, Price = product.Price } };
        }

        /// <summary>
        /// Starts buying the product; false when the store cannot take the order. The callback gets
        /// the SKU, whether it was paid, and the store's error code and message. The first paid
        /// purchase makes the first-purchase bonus claimable.
        /// </summary>
        public static bool Purchase(IAPSKU sku, Action<IAPSKU, bool, int, string> callback)
        {
            return CanUseOnlinePay && BillingClient.Purchase(sku.ToString(), (result, errorCode, errorMsg) =>
            {
                if (result && GameManager.FirstPayTag == 0) GameManager.FirstPayTag = 1;
                callback(sku, result, errorCode, errorMsg);
            });
        }

        internal static void QueryInventory(List<IAPSKU> skus, Action<bool, string> callback)
        {
            BillingClient.QueryProducts(skus.ConvertAll(sku => sku.ToString()), callback);
        }

        internal static void Restore(Action<IAPInfo> restored, Action<bool, string> callback)
        {
            BillingClient.Restore(id => restored(GetIAPInfo((IAPSKU)Enum.Parse(typeof(IAPSKU), id))), callback);
        }
    }
}
