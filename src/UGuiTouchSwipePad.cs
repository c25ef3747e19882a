using UnityEngine;

/// <summary>
/// The swipe pad that turns the view; it can be locked.
/// </summary>
public class UGuiTouchSwipePad : MonoBehaviour
{
    public bool CanMove { get; set; }
}
