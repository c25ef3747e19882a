// Stand-in for NGUI: UIProgressBar, a 0..1 value, optionally in steps; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;

    /// <summary>Above 1, the value snaps to this many evenly spaced steps.</summary>
    public int numberOfSteps;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (this.value != before) EventDelegate.Execute(onChange);
        }
    }

    /// <summary>Refreshes the drawn bar; nothing is drawn, so the widgets keep their sizes.</summary>
    public void ForceUpdate() { }
}
