using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The swipe pad that turns the view: a drag turns the main camera by Sensitivity degrees a pixel,
/// sideways around the vertical and up and down around its own side. It can be locked.
/// </summary>
public class UGuiTouchSwipePad : MonoBehaviour, IDragHandler
{
    public float Sensitivity = 0.1f;

    public bool CanMove { get; set; }

    void Awake()
    {
        CanMove = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanMove)
        {
            return;
        }
        var view = Camera.main.transform;
        view.Rotate(Vector3.up, eventData.delta.x * Sensitivity, Space.World);
        view.Rotate(Vector3.right, -eventData.delta.y * Sensitivity, Space.Self);
    }
}
