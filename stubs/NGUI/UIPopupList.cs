// Stand-in for NGUI: UIPopupList, a drop-down list of items, each with its data; choosing one runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange list is running.</summary>
    public static UIPopupList current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    readonly List<string> mItems = new List<string>();
    readonly List<object> mItemData = new List<object>();
    [SerializeField] string mSelectedItem;

    /// <summary>The chosen item; choosing another one runs onChange.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            UIPopupList previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }

    /// <summary>The data added with the chosen item.</summary>
    public object data
    {
        get
        {
            int index = mItems.IndexOf(mSelectedItem);
            return index >= 0 ? mItemData[index] : null;
        }
    }

    public void AddItem(string text, object data)
    {
        mItems.Add(text);
        mItemData.Add(data);
    }

    public void Clear()
    {
        mItems.Clear();
        mItemData.Clear();
    }
}
