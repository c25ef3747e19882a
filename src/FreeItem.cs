using UnityEngine;

/// <summary>
/// A free offer of the shop: a redeem code, the offer wall or a video.
/// </summary>
public class FreeItem : MonoBehaviour
{
    public FreeItemType FreeType { get; private set; }

    public void SetValue(FreeItemType type)
    {
        FreeType = type;
    }
}
