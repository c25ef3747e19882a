/*
 * Opens the map page or the settings popup through UIManager when its two buttons are clicked.
 */
using UnityEngine;

public class MainViewPage : BaseViewPage
{
    #region Button Click event overrides

    public void OnBtnPlayClick()
    {
        UIManager.Instance.TranslatePage(this, UIManager.Instance.MapViewPage);
    }

    public void OnBtnSettingClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.SettingViewPage);
    }
    #endregion
}
