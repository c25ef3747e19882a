using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tip panel in the middle of the screen: a progress text and a localized tip of a type.
/// </summary>
public class CentralTips : MonoBehaviour
{
    public enum Type
    {
        WaveTip,
    }

    public Text ProgressText;

    public Text TipText;

    public void SetProgressTips(string progress)
    {
        ProgressText.text = progress;
    }

    /// <summary>
    /// Shows the tip "central-tips-&lt;type&gt;-&lt;index&gt;".
    /// </summary>
    public void SetTips(Type type, int index)
    {
        TipText.text = Localization.Get("central-tips-" + type + "-" + index);
    }
}
