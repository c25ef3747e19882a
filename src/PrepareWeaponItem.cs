using UnityEngine;

/// <summary>
/// The prepare page's card of the gun equipped for one slot; a click opens the warehouse on it.
/// </summary>
public class PrepareWeaponItem : MonoBehaviour
{
    public ItemTypes Type;
    public UILabel NameLabel;
    public UISprite Icon;

    public void SetValue()
    {
        var gun = ItemsDataBase.Instance.GetEquipedGuns()[(int)Type];
        NameLabel.text = gun == null ? string.Empty : gun.LocalizedName;
        Icon.spriteName = gun == null ? string.Empty : gun.PName;
    }

    public void OnItemClick()
    {
        UIManager.Instance.PrepareViewPage.OnWeaponClick(Type);
    }
}
