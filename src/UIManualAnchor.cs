/*
 * Re-resolves the attached UIRect's anchors on start, on each later enable, and whenever
 * OnLocalize is called, such as by a localization message.
 */
using UnityEngine;

public class UIManualAnchor : MonoBehaviour
{
    private bool mStarted = false;

    /// <summary>
    /// On first activation OnEnable runs before Start; the flag skips that call so Start does the
    /// first update.
    /// </summary>
    void OnEnable()
    {
        if (mStarted)
        {
            OnLocalize();
        }
    }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        OnManualTrigger();
    }

    void OnManualTrigger()
    {
        // Needs a UIRect on the same GameObject; without one rect is null and the next call
        // throws.
        UIRect rect = GetComponent<UIRect>();
        rect.ResetAndUpdateAnchors();
    }
}
