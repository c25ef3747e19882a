// Stand-in for NGUI: UIInput, a text field that keeps the typed value and shows it on its label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = string.Empty;
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            EventDelegate.Execute(onChange);
        }
    }

    void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
    }
}
