using UnityEngine;

/// <summary>
/// A button of the weapon bar (drone, RPG, ...): a tap uses one of its item, while the player has
/// any.
/// </summary>
public class WeaponButtonItem : MonoBehaviour
{
    /// <summary>
    /// The item's name in code ("Drone", "RPG", ...).
    /// </summary>
    public string ItemName;

    public void OnItemClick()
    {
        var item = ItemsDataBase.Instance.GetItem(ItemName);
        if (item.ItemsStock > 0)
        {
            item.ItemsStock -= 1;
        }
    }
}
