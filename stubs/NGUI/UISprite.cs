// Stand-in for NGUI: UISprite, a widget that keeps the name of the atlas sprite it shows.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}
