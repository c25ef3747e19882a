/*
 * Shows a first-purchase popup whose button follows GameManager.FirstPayTag. At 0 the button leads
 * to the IAP page, at 1 it grants a fixed pack, and at any other value it shows a received label.
 * Granting the pack adds cash, unlocks gun "32" or adds five of its fragments, and adds two each
 * of two stock items. It then sets the tag to -1 and redraws, so the pack is granted only once.
 */
using UnityEngine;

public class FirstIAPPopup : BaseViewPage
{
    public UILabel buttonLabel;
    public UIButton clickButton;

    /// <summary>
    /// The button sets this static flag when it opens the IAP page; nothing in this popup clears
    /// it.
    /// </summary>
    public static bool FirstIAPPopupToIAPViewPage = false;

    public void SetView(bool showButton = true)
    {
        if (GameManager.FirstPayTag == 0)
        {
            buttonLabel.text = Localization.Get("lb-purchase");
            // showButton only matters at tag 0; in the other states the button is always visible.
            clickButton.gameObject.SetActive(showButton);
        }
        else if (GameManager.FirstPayTag == 1 )
        {
            buttonLabel.text = Localization.Get("lb-daily-receive");
            clickButton.gameObject.SetActive(true);
        }
        else
        {
            buttonLabel.text = Localization.Get("lb-daily-received");
            clickButton.gameObject.SetActive(true);
        }
    }

    public void OnBtnCloseClick()
    {
        UIManager.Instance.ClosePopPage(this);
    }

    public void OnBtnShopClick()
    {
        if (GameManager.FirstPayTag == 0)
        {
            UIManager.Instance.ClosePopPage(this);
            // The popup is closed before the switch from the main page to the IAP page.
            UIManager.Instance.TranslatePage(UIManager.Instance.MainPage, UIManager.Instance.IapViewPage);
            FirstIAPPopupToIAPViewPage = true;
        }
        else if (GameManager.FirstPayTag == 1)
        {
            GameManager.PlusOrMinusPlayerCash(10000);
            // An owned gun gains 5 fragments; otherwise the gun is unlocked and one step of the
            // main weapon mission is recorded.
            if (ItemsDataBase.Instance.GetGunByID("32").IsPurchased)
            {
                ItemsDataBase.Instance.GetGunByID("32").CurrentFragments += 5;
            }
            else
            {
                ItemsDataBase.Instance.GetGunByID("32").IsPurchased = true;
                MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Weapon, 1, string.Empty);
            }
            ItemsDataBase.Instance.GetItem("Decelerate").ItemsStock += 2;
            ItemsDataBase.Instance.GetItem("RPG").ItemsStock += 2;
            // With -1, SetView shows the received label, and a later click matches neither branch,
            // so nothing is granted again.
            GameManager.FirstPayTag = -1;
            SetView();
        }
    }
}
