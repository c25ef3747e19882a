/*
 * Shows an equipped ally's name, DPS text and icon and, when clicked, passes its stored index to
 * the prepare page.
 */
using UnityEngine;

public class AllyInfoItem : MonoBehaviour
{
    public UILabel AllyName;
    public UILabel AllyHuoli;
    public UISprite AllyIcon;

    /// <summary>
    /// Remains -1, and is sent as such on click, until SetValue runs.
    /// </summary>
    private int AllyIndex = -1;

    public void SetValue(string desc, string aname, string huoli, string icon, int index)
    {
        AllyName.text = aname;
        AllyHuoli.text = huoli;
        AllyIcon.spriteName = icon;
        AllyIndex = index;
    }

    public void OnAllyClick()
    {
        UIManager.Instance.PrepareViewPage.OnWeaponClick(ItemTypes.Ally, AllyIndex);
    }
}
