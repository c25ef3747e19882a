// Stand-in for NGUI: UILabel, a widget that keeps its text and its font settings.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public int fontSize = 16;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}
