// Stand-in for NGUI: UIToggle, a checkbox or tab; toggles of one group switch each other off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> s_active = new List<UIToggle>();

    /// <summary>The toggle whose onChange list is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles with the same non-zero group are tabs: only one of them is on.</summary>
    public int group;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            if (value && group != 0)
                foreach (UIToggle other in s_active.ToArray())
                    if (other != this && other.group == group) other.value = false;
            mIsActive = value;
            UIToggle previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }

    void OnEnable() { s_active.Add(this); }

    void OnDisable() { s_active.Remove(this); }

    // Sent by whoever clicks; a tab that is on stays on.
    void OnClick()
    {
        if (enabled && (group == 0 || !mIsActive)) value = !mIsActive;
    }
}
