// Stand-in for NGUI: UILabel, a widget that keeps its text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}
