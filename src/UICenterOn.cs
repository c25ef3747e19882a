using UnityEngine;

/// <summary>
/// Centres its scroll view on this cell. An end cell is given its neighbour and centres on that,
/// so the list is not pulled past its end.
/// </summary>
public class UICenterOn : MonoBehaviour
{
    UICenterOn _neighbour;

    public void Init(UICenterOn neighbour)
    {
        _neighbour = neighbour;
    }

    public void Execute()
    {
        var scrollView = GetComponentInParent<UIScrollView>();
        if (scrollView == null || scrollView.centerOnChild == null) return;
        scrollView.centerOnChild.CenterOn((_neighbour != null ? _neighbour : this).transform);
    }
}
