// Stand-in for NGUI: UIDragDropItem, an item that can be dragged and dropped. Input is not read: whoever drags sets
// UICamera.hoveredObject to the object under the touch and sends OnDragEnd to the item.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    /// <summary>The drag ended over the surface; null when it ended over nothing.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
    }

    void OnDragEnd()
    {
        OnDragDropRelease(UICamera.hoveredObject);
    }
}
