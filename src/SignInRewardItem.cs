/*
 * Shows one reward slot: an icon sprite named after the drop, a formatted amount and a background
 * picked by type. Pressing and releasing the slot shows and hides a tooltip through UIManager.
 */
using UnityEngine;

public class SignInRewardItem : MonoBehaviour 
{

    public UISprite Icon;
    public UILabel nameLabel;
    public UILabel amountLabel;

    public GameObject ItemGroup;
    public UISprite bg;

    private string itemName;
    private int itemType;
    

    public void SetValue(string dropName, int type, int amount)
    {
        itemName = dropName;
        itemType = type;
        // An empty or null name hides the icon instead of setting a blank sprite.
        if (string.IsNullOrEmpty(dropName))
        {
            Icon.gameObject.SetActive(false);
        }
        else
        {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = dropName;
            Icon.MakePixelPerfect();
        }

        // An amount of zero leaves the label blank rather than showing 0; 1500 shows with group
        // separators, such as 1,500.
        if (amount == 0)
        {
            amountLabel.text = string.Empty;
        }
        else
        {
            amountLabel.text = amount.ToString("N0");
        }

        // Type 0 picks one background sprite; every other type picks the other.
        bg.spriteName = (type == 0) ? "普通图标" : "碎片图标";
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
        DEBUG.Log("Press");
        // The tooltip uses itemName from the last SetValue call.
        UIManager.Instance.showItemView(gameObject.transform, itemName, "收集碎片，进阶装备");
    }
    public void ItemRelease()
    {
        DEBUG.Log("Release");
        UIManager.Instance.hideItemView();
    }
}
