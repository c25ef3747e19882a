/*
 * Shows one drop or sweep reward icon with a label and background, and shows a localized popup
 * while it is pressed. The icon name doubles as the localization key, and the stored type decides
 * both the background and the popup texts.
 */
using UnityEngine;

public class LevelDropItem : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Name;
    public GameObject ItemGroup;
    public UISprite bg;
    public const string NormalBG = "普通图标";
    public const string FragmentBG = "碎片图标";

    private string itemName;
    private int itemType;

    public void SetValue(string icon, string dropName, int type)
    {
        itemName = icon;
        itemType = type;
        // An empty icon hides the icon and clears the label, but the background is still set.
        if (string.IsNullOrEmpty(icon))
        {
            Icon.gameObject.SetActive(false);
            Name.text = string.Empty;
        }
        else
        {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = icon;
            Name.text = Localization.Get(icon);
        }
        // Only ItemTypes.Item gets the normal background. Every other type, including 5, gets the
        // fragment one.
        bg.spriteName = itemType == (int)ItemTypes.Item ? NormalBG : FragmentBG;
    }

    /// <summary>
    /// Works like SetValue except that the label shows the amount with N0 grouping instead of the
    /// localized name, so 2500 shows as 2,500 in an English culture.
    /// </summary>
    public void SetSweepValue(string icon, string dropName, int amount, int type) {
        itemName = icon;
        itemType = type;
        if (string.IsNullOrEmpty(icon))
        {
            Icon.gameObject.SetActive(false);
            Name.text = string.Empty;
        }
        else
        {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = icon;
            Name.text = amount.ToString("N0");
        }
        bg.spriteName = itemType == (int)ItemTypes.Item ? NormalBG : FragmentBG;
    }

    public void hide()
    {
        ItemGroup.SetActive(false);
    }

    public void show()
    {
        ItemGroup.SetActive(true);
    }

    public void ItemPress()
    {
        // Items read "item-desc-" plus the name, and type 5 reads the name plus "-desc". Weapon,
        // armor and ally fragments append the fragment suffix to the title and use a per-type
        // description key. Any other type shows no popup.
        if (itemType == (int)ItemTypes.Item)
        {
            UIManager.Instance.showItemView(transform, Localization.Get(itemName), Localization.Get("item-desc-" + itemName));
        }
        else if (itemType == 5) {
            UIManager.Instance.showItemView(transform, Localization.Get(itemName), Localization.Get(itemName + "-desc"));
        }
        else if (itemType == (int)ItemTypes.PrimaryWeapon)
        {
            UIManager.Instance.showItemView(transform, Localization.Get(itemName) + " " + Localization.Get("wh-lbl-FragmentEnd"), Localization.Get("wh-lbl-PrimaryFragmentDesc"));
        }
        else if (itemType == (int)ItemTypes.SecondaryWeapon)
        {
            UIManager.Instance.showItemView(transform, Localization.Get(itemName) + " " + Localization.Get("wh-lbl-FragmentEnd"), Localization.Get("wh-lbl-SecondaryFragmentDesc"));
        }
        else if (itemType == (int)ItemTypes.Armor)
        {
            UIManager.Instance.showItemView(transform, Localization.Get(itemName) + " " + Localization.Get("wh-lbl-FragmentEnd"), Localization.Get("wh-lbl-ArmorFragmentDesc"));
        }
        else if (itemType == (int)ItemTypes.Ally)
        {
            UIManager.Instance.showItemView(transform, Localization.Get(itemName) + " " + Localization.Get("wh-lbl-FragmentEnd"), Localization.Get("wh-lbl-AllyFragmentDesc"));
        }
    }

    public void ItemRelease()
    {
        UIManager.Instance.hideItemView();
	}
}
