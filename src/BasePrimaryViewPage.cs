/*
 * Shows the UIManager's shared top bar for primary pages. On begin-show it turns on only one of
 * the bar's two child groups, chosen by whether the page is the MainPage, then tweens the bar in.
 * On hide it tweens the bar out and turns both groups back on once the tween finishes.
 */
using Assets._Assets_.Scripts.UI.TweenUI;
using DG.Tweening;
using UnityEngine;

public class BasePrimaryViewPage : BaseViewPage
{
    [HideInInspector]
    public ShopBarItem TopBarItem;
    public override void BeginShow()
    {
        base.BeginShow();
        // The field is reloaded from UIManager on every show, so it only caches the shared bar.
        TopBarItem = UIManager.Instance.TopBarItem;
        if (this is MainPage)
        {
            TopBarItem.MainItem.SetActive(true);
            TopBarItem.OtherItem.SetActive(false);
        }
        else
        {
            TopBarItem.MainItem.SetActive(false);
            TopBarItem.OtherItem.SetActive(true);        
        }
        // Invoke finds the method by its name string, so ShowTopBar must keep this exact name. The
        // bar tween then starts 0.01 s later rather than inside this call.
        Invoke("ShowTopBar", .01f);
    }

    void ShowTopBar()
    {
        var tween = GetTopBarUITweenSpecial();
        tween.Play(true, () => { });
    }

    public override void OnHide()
    {
        var tween = GetTopBarUITweenSpecial();
        // Both groups come back on only in the completion callback, after the bar has animated
        // out. The next BeginShow picks one group again.
        tween.Play(false, () =>
        {
            TopBarItem.MainItem.SetActive(true);
            TopBarItem.OtherItem.SetActive(true);
        });

        // The base call raises the UI state event at once, without waiting for the bar tween.
        base.OnHide();
    }

    UITweenSpecial GetTopBarUITweenSpecial()
    {
        // OnHide can run before any BeginShow, so the bar is looked up here if the field is still
        // null.
        if (TopBarItem == null)
        {
            TopBarItem = UIManager.Instance.TopBarItem;
        }

        var tween = TopBarItem.gameObject.GetComponent<UITweenSpecial>() ??
                    TopBarItem.gameObject.AddComponent<UITweenSpecial>();
        tween.Initialize();
        return tween;
    }

}
