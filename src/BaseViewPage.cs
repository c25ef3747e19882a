/*
 * Runs a show/hide cycle for UI pages. Show activates the object at zero alpha and calls BeginShow
 * at once. After a delay (0.25 s by default) it plays the tween chosen by tweenType and calls
 * OnShow when that ends. Hide calls OnHide first, then deactivates the object when its out-tween
 * ends. OnShow and OnHide raise one static event shared by every page instance, passing true or
 * false and the page. A coroutine helper sends a GET or a JSON POST through WWW and hands the
 * finished request to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using Assets._Assets_.Scripts.UI.TweenUI;
using DG.Tweening;
using UnityEngine;

public class BaseViewPage : MonoBehaviour
{
    public UITweenTypeDefine tweenType;
    UITweenSpecial TweenSpecial;
    /// <summary>
    /// Set to false when Show starts and to true in OnShow, which runs when the show tween
    /// completes. Hide never resets it.
    /// </summary>
    public bool CanTransPage = false;

    /// <summary>
    /// The event is static, so its subscribers hear from every page instance, and handlers stay
    /// attached until they are removed explicitly.
    /// </summary>
    static Action<bool, BaseViewPage> _onUIStateChanged;

    public static event Action<bool, BaseViewPage> OnUIStateChanged
    {
        add
        {
            _onUIStateChanged += value;
        }
        remove
        {
            _onUIStateChanged -= value;
        }
    }

    public void Show(float delay = .25f)
    {
        CanTransPage = false;
        gameObject.SetActive(true);
        // With a duration of 0 the alpha drops to hidden immediately, so the page stays invisible
        // during the delay before ShowPage tweens it in.
        gameObject._TweenAlpha(false, 0, null);
        // This is the only place the field is assigned, so the Special branch of Hide needs Show
        // to have run on this instance first.
        TweenSpecial = GetUITweenSpecial();
        StartCoroutine(ShowPage(delay));
        // BeginShow runs in the same frame as Show, before the delayed tween and before OnShow.
        BeginShow();
    }

    IEnumerator ShowPage(float delay)
    {
        yield return new WaitForSeconds(delay);
        // For a tweenType outside these three cases nothing plays, so OnShow never runs and
        // CanTransPage stays false.
        switch (tweenType)
        {
            case UITweenTypeDefine.Special:
                // Special restores full alpha instantly and leaves the visible transition to
                // UITweenSpecial.
                gameObject._TweenAlpha(true, 0, null);
                TweenSpecial.Play(true, () => OnShow());
                break;
            case UITweenTypeDefine.Alpha:
                gameObject._TweenAlpha(true, 0.25f, () => OnShow());
                break;
            case UITweenTypeDefine.Scale:
                gameObject._TweenScale(true, () => OnShow());
                break;
        }
    }

    public virtual void BeginShow()
    {

    }

    public virtual void OnShow()
    {
        CanTransPage = true;

        if (_onUIStateChanged != null)
        {
            _onUIStateChanged(true, this);
        }

    }

    public void Hide()
    {
        // OnHide, and so the state event, fires before the out-tween starts, not when the object
        // is finally deactivated.
        OnHide();
        switch (tweenType)
        {
            case UITweenTypeDefine.Special:
                TweenSpecial.Play(false, () => {
                    gameObject._TweenAlpha(false, 0, null);
                    gameObject.SetActive(false); 
                });
                break;
            case UITweenTypeDefine.Alpha:
                gameObject._TweenAlpha(false, 0.25f, () => gameObject.SetActive(false));
                break;
            case UITweenTypeDefine.Scale:
                gameObject._TweenScale(false, () => gameObject.SetActive(false));
                break;
        }
    }

    public virtual void OnHide()
    {
        if (_onUIStateChanged != null)
        {
            _onUIStateChanged(false, this);
        }
    }

    UITweenSpecial GetUITweenSpecial()
    {
        var tween = gameObject.GetComponent<UITweenSpecial>() ??
                    gameObject.AddComponent<UITweenSpecial>();
        tween.Initialize();
        return tween;
    }

    public IEnumerator restJson(string url, string jsonString, ServerCallback callback)
    {
        WWW www;
        // A null body makes a plain GET. Any other string is sent as a UTF-8 POST with a JSON
        // content type.
        if (jsonString == null)
        {
            www = new WWW(url);
            yield return www;
        }
        else
        {
            byte[] datas = System.Text.Encoding.UTF8.GetBytes(jsonString);
            Dictionary<string, string> HeaderList = new Dictionary<string, string>();
            HeaderList.Add("Content-Type", "application/json");

            www = new WWW(url, datas, HeaderList);
            yield return www;
        }
        // The callback gets the finished WWW whether or not the request succeeded; this method
        // does not inspect its error.
        callback(www);
    }

}
