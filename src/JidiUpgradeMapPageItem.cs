/*
 * Page indicator for six Jidi maps. The dot whose number equals mapId gets jidi_dian_y and the
 * others get jidi_dian_b, so a mapId outside 1 to 6 lights none.
 */
using UnityEngine;

public class JidiUpgradeMapPageItem : MonoBehaviour
{
    public UISprite Page1;
    public UISprite Page2;
    public UISprite Page3;
    public UISprite Page4;
    public UISprite Page5;
    public UISprite Page6;
    public void SetValue(int mapId)
    {
        Page1.spriteName = mapId == 1 ? "jidi_dian_y" : "jidi_dian_b";
        Page2.spriteName = mapId == 2 ? "jidi_dian_y" : "jidi_dian_b";
        Page3.spriteName = mapId == 3 ? "jidi_dian_y" : "jidi_dian_b";
        Page4.spriteName = mapId == 4 ? "jidi_dian_y" : "jidi_dian_b";
        Page5.spriteName = mapId == 5 ? "jidi_dian_y" : "jidi_dian_b";
        Page6.spriteName = mapId == 6 ? "jidi_dian_y" : "jidi_dian_b";
    }
}
