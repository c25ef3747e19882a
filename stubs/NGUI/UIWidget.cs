// Stand-in for NGUI: UIWidget, a drawn element that keeps its color, alpha, size and depth.
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;

    public int width = 100;
    public int height = 100;
    public int depth;
    public bool autoResizeBoxCollider;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    /// <summary>There is no atlas to take a native size from, so only the position snaps to whole pixels.</summary>
    public void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}
