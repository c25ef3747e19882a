/*
 * Shows one backpack item's name, count and icon, and on click passes its stored slot index to the
 * prepare page as an Item selection.
 */
using UnityEngine;

public class PrepareInfoItem : MonoBehaviour {
    public UILabel NameLabel;		// 物品名字
    public UILabel NumberLabel;		// 物品数量
    public UISprite ItemIcon;		// 物品图片
    private int itemIndex;

    // 根据物品pname及该物品数量设置物品信息
    public void SetValue(string iname, string icon, string number, int index) {
        NameLabel.text = iname;
        NumberLabel.text = number;
        ItemIcon.spriteName = icon;
        // Kept so OnItemClick can name this slot.
        itemIndex = index;
    }

    // 点击道具以后，设置当前使用的背包物品
    public void OnItemClick() {
        UIManager.Instance.PrepareViewPage.OnWeaponClick(ItemTypes.Item, itemIndex);
    }
}
