// Stand-in for NGUI: UICenterOnChild, which scrolls its scroll view to centre a child and reports it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public void CenterOn(Transform target)
    {
        UIScrollView scrollView = GetComponentInParent<UIScrollView>();
        if (scrollView != null) scrollView.ScrollTo(scrollView.transform.InverseTransformPoint(target.position));
        if (onCenter != null) onCenter(target.gameObject);
    }
}
