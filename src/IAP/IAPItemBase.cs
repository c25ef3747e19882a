using UnityEngine;

namespace IAP
{
    /// <summary>
    /// A store entry of the shop page.
    /// </summary>
    public class IAPItemBase : MonoBehaviour
    {
        public IAPSKU SKU;
    }
}
