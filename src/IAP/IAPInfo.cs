namespace IAP
{
    /// <summary>
    /// A store product as the store describes it.
    /// </summary>
    public class IAPInfo
    {
        public class ProductDetails
        {
            /// <summary>The store's title, which names the diamonds a pack grants.</summary>
            public string Title;
            /// <summary>The price in the player's currency, ready to show.</summary>
            public string Price;
        }

        public IAPSKU SKU;
        public ProductDetails Details;
    }
}
