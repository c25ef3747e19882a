// Stand-in for NGUI: UIScrollView, a clipped area whose content the player drags; it keeps where it was scrolled to.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 mStartPosition;
    UICenterOnChild mCenterOnChild;

    /// <summary>The centring script of the scrolled content, if it has one.</summary>
    public UICenterOnChild centerOnChild
    {
        get
        {
            if (mCenterOnChild == null) mCenterOnChild = GetComponentInChildren<UICenterOnChild>(true);
            return mCenterOnChild;
        }
    }

    void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    /// <summary>Scrolls back to the start.</summary>
    public void ResetPosition()
    {
        transform.localPosition = mStartPosition;
    }

    /// <summary>Scrolls so the given point, in this view's space, sits where the view's origin started.</summary>
    internal void ScrollTo(Vector3 localPoint)
    {
        transform.localPosition = mStartPosition - localPoint;
    }
}
