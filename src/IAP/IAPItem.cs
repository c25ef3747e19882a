using belranex.UI;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// The buy button of a store product, paid online or by SMS.
    /// </summary>
    public class IAPItem : IAPItemBase
    {
        public bool UseOnlinePay;
        public UILabel TitleLabel;
        public UILabel PriceLabel;

        /// <summary>True from the player's click until the store answers.</summary>
        public bool IsPurchasing { get; set; }

        public IAPInfo Info
        {
            get { return IAPInitialize.GetIAPInfo(SKU); }
        }

        /// <summary>The button's click: asks the store for the product.</summary>
        public void OnClick()
        {
            if (IsPurchasing) return;
            if (IAPInitialize.Purchase(SKU, (sku, result, errorCode, errorMsg) => onPurchaseFinished(result, errorCode, errorMsg, this)))
            {
                IsPurchasing = true;
                UIPopup.StartActivityIndicator("msg-purchasing");
            }
        }

        /// <summary>Shows the store's title and price of the product.</summary>
        public void Refresh()
        {
            IAPInfo info = Info;
            if (info == null) return;
            TitleLabel.text = info.Details.Title;
            PriceLabel.text = info.Details.Price;
        }
    }
}
