// Stand-in for NGUI: UILocalize, which puts the localized text of its key on the label beside it.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    /// <summary>The localization key; when empty, the label's text at start is the key.</summary>
    public string key;

    bool mStarted;

    void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    // Also sent to every object under the UI roots when the language changes.
    void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        label.text = Localization.Get(key);
    }
}
