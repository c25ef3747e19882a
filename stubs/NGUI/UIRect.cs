// Stand-in for NGUI: UIRect, the base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    public Transform cachedTransform { get { return transform; } }

    public GameObject cachedGameObject { get { return gameObject; } }

    /// <summary>The nearest rectangle above this one.</summary>
    public UIRect parent
    {
        get
        {
            Transform p = transform.parent;
            return p != null ? p.GetComponentInParent<UIRect>() : null;
        }
    }

    /// <summary>Anchors follow the screen and the drawn sizes; nothing is drawn, so nothing moves.</summary>
    public void ResetAndUpdateAnchors() { }
}
