/*
 * Fills each slot widget in order from the item database, using an item's PName as both
 * localization key and sprite name.
 */
using UnityEngine;

public class PrepareItem : MonoBehaviour {
    public PrepareInfoItem[] Items;		// 背包物品数组

    // 更新场景中的背包物品数据
    public void SetValue() {
        ItemModel[] tempItems = ItemsDataBase.Instance.GetAllItems();
        // Slot i shows database item i, so the database must return at least as many items as
        // there are slots.
        for (int i = 0; i < Items.Length; i++) {
            Items[i].SetValue(Localization.Get(tempItems[i].PName), tempItems[i].PName, tempItems[i].ItemsStock.ToString(), i);    // 设置物品的名字，pname，物品数量，物品次序
        }
    }

    public void OnItemClick() {
        UIManager.Instance.PrepareViewPage.OnWeaponClick(ItemTypes.Item);
    }
}
