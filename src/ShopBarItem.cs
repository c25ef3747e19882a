/*
 * Keeps a top-bar display of cash, diamonds, stamina, level and experience in step with
 * GameManager and ActionManager, and shows a timed gift-bag button. Start writes the cached values
 * straight into their backing fields and draws them without animation. After that, Update copies
 * the live values into the properties every frame, and each setter plays a sound and re-tweens its
 * widget only when the value actually changed. The experience bar moves the shown level one step
 * at a time toward GameManager.PlayerLevel by chaining progress tweens. The gift bag's tier and
 * start time live in GameManager.GiftType and GiftTime; OnLevelUp advances them and Update checks
 * them every 60 frames.
 */
using UnityEngine;
using System;
using belranex.UI;

public class ShopBarItem : MonoBehaviour
{
    public GameObject Cash;

    public GameObject Diamond;

    public GameObject Stamina;

    public GameObject Exp;

    public GameObject ExpLabel;
    public GameObject GiftbagButton;
    public UILabel GiftTimeLabel;
    public GameObject ActionProgress;
    public UILabel LevelLabel;
    public UILabel StaminaLabel;
    public UILabel MaxStaminaLabel;

    public AudioClip cashChangeAudio;
    public AudioClip diamondChangeAudio;
    public AudioClip staminaChangeAudio;

    public GameObject MainItem;
    public GameObject OtherItem;

    public UIWidget MessageWidget;
    public UIWidget GonggaoWidget;

    public void OnDailyRewardClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.dailyPopPage);
        UIManager.Instance.dailyPopPage.showDailyItems();
    }

    public void OnBtnShopClick()
    {
        UIManager.Instance.TranslatePage(UIManager.Instance.CurrentViewPage, UIManager.Instance.IapViewPage);
    }

    public void OnBtnSettingClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.SettingViewPage);
    }

    public void OnBtnGiftbagClick()
    {
        UIPopup.ShowGiftBag();
        PluginController.Instance.logEventWithSingleParam("Sale_Pack", "SalePackage", "Detail", "Click");
    }

    public void OnBtnBackClick()
    {
        UIManager.Instance.BackPage();
    }

    /// <summary>
    /// Last cash value drawn; Update compares GameManager.PlayerCash against it every frame.
    /// </summary>
    uint currentCash = 0;
    /// <summary>
    /// The setter is the only path that triggers the sound and the tween; Start writes the backing
    /// field directly so opening the bar is silent.
    /// </summary>
    uint CurrentCash
    {
        get
        {
            return currentCash;
        }
        set
        {
            if (currentCash != value)
            {
                currentCash = value;
                AudioController.Instance.PlayAudioEffect(cashChangeAudio);
                Refresh(true);
            }
        }
    }

    uint currentDiamond = 0;
    uint CurrentDiamond
    {
        get
        {
            return currentDiamond;
        }
        set
        {
            if (currentDiamond != value)
            {
                currentDiamond = value;
                AudioController.Instance.PlayAudioEffect(diamondChangeAudio);
                Refresh(true);
            }
        }
    }

    int currentStamina;
    int CurrentStamina
    {
        get
        {
            return currentStamina;
        }
        set
        {
            if (currentStamina != value)
            {
                currentStamina = value;
                AudioController.Instance.PlayAudioEffect(staminaChangeAudio);
                RefreshStamina(true);
            }
        }
    }

    uint currentExp;
    uint CurrentExp
    {
        get
        {
            return currentExp;
        }
        set
        {
            if (currentExp != value)
            {
                currentExp = value;
                RefreshExp(true);
            }
        }
    }

    uint currentLevel;
    /// <summary>
    /// Unlike the other properties, this setter has no change check and plays no sound; RefreshExp
    /// drives it up or down one level per step.
    /// </summary>
    uint CurrentLevel
    {
        get
        {
            return currentLevel;
        }
        set
        {
            currentLevel = value;
            LevelLabel.text = Localization.Format("lb-Lv", currentLevel);
        }
    }

    void Refresh(bool tween)
    {
        // A tween flag of false passes a duration of 0, which Start uses for an immediate draw;
        // both cash and diamond are re-tweened whichever of them changed.
        long time = tween ? 10 : 0;

        TweenLong.Begin(Cash, time, CurrentCash);
        TweenLong.Begin(Diamond, time, CurrentDiamond);
    }

    void RefreshStamina(bool tween)
    {
        long time = tween ? 1 : 0;

        TweenLong.Begin(Stamina, time, CurrentStamina);
        MaxStaminaLabel.text = "/" + ActionManager.CurrentMaxStamina;

        float t = tween ? 1 : 0;
        float value = 0;
        // Stamina at or above the maximum fills the bar; for example 30 of 25 gives 1, while 10 of
        // 25 gives 10/25 = 0.4.
        if (CurrentStamina >= ActionManager.CurrentMaxStamina)
        {
            value = 1;
        }
        else
        {
            value = (float)CurrentStamina / ActionManager.CurrentMaxStamina;
        }
        
        TweenProgress.Begin(ActionProgress, t, value);
    }

    void RefreshExp(bool tween)
    {
        // Nothing is drawn while the Exp bar is inactive in the hierarchy, and a change made then
        // is not drawn until CurrentExp changes again.
        if (Exp.activeInHierarchy)
        {
            // The bar shows progress inside the shown level's span; if CalculateExp returns 100
            // and 300 and CurrentExp is 150, value is 50/200 = 0.25 and the label reads 50/200.
            uint minExp = GameManager.CalculateExp(CurrentLevel);
            uint maxExp = GameManager.CalculateExp(CurrentLevel + 1);
            float value = 0;

            uint currLevelExp = 0;
            if (CurrentLevel == GameManager.PlayerLevel)
            {
                value = (float)(CurrentExp - minExp) / (float)(maxExp - minExp);
                currLevelExp = CurrentExp - minExp;
            }
            else if (CurrentLevel < GameManager.PlayerLevel)
            {
                // A level below the player's shows a full bar so it can roll over into the next
                // level.
                value = 1;
                currLevelExp = maxExp - minExp;
            }
            else
            {
                // A level above the player's shows an empty bar.
                value = 0;
                currLevelExp = 0;
            }

            float t = tween ? 1 : 0;
            TweenProgress tweenProgress = TweenProgress.Begin(Exp, t, value);
            TweenLong.Begin(ExpLabel, t, currLevelExp, "{0:N0}/" + string.Format("{0:N0}", maxExp - minExp));

            // While the shown level trails the player's, the level rises by one after the fill,
            // the bar resets to 0 and the method recurses; with tweening off, all steps run at
            // once. For example, shown level 3 and player level 5: fill level 3, step to 4, fill
            // it, step to 5, then animate the partial fill.
            if (CurrentLevel < GameManager.PlayerLevel)
            {
                if (tween)
                {
                    // Clearing first stops handlers from earlier calls from stacking up; the new
                    // handler is added as one-shot.
                    tweenProgress.onFinished.Clear();
                    EventDelegate.Add(tweenProgress.onFinished, delegate()
                    {
                        CurrentLevel++;
                        tweenProgress.value = 0;
                        RefreshExp(tween);
                    }, true);
                }
                else
                {
                    CurrentLevel++;
                    tweenProgress.value = 0;
                    RefreshExp(tween);
                }

            }
            else if (CurrentLevel > GameManager.PlayerLevel)
            {
                // This mirrors the case above: the level steps down, the bar starts full, and the
                // method recurses until the levels match.
                if (tween)
                {
                    tweenProgress.onFinished.Clear();
                    EventDelegate.Add(tweenProgress.onFinished, delegate()
                    {
                        CurrentLevel--;
                        tweenProgress.value = 1;
                        RefreshExp(tween);
                    }, true);
                }
                else
                {
                    CurrentLevel--;
                    tweenProgress.value = 1;
                    RefreshExp(tween);
                }
            }
            else
            {
                // The levels match, so no step handler left from an earlier call may fire after
                // this tween.
                tweenProgress.onFinished.Clear();
            }
        }

    }

    public void Start()
    {
		// The backing fields are set directly so no change sound plays when the bar opens.
		currentCash = GameManager.PlayerCash;
		currentDiamond = GameManager.PlayerDiamond;
		Refresh(false);
		
        currentStamina = ActionManager.Instance.GetCurrentStamine();
        RefreshStamina(false);

        // CurrentLevel goes through its setter so that the level label gets written, and
        // currentExp is set before RefreshExp so the first draw uses it.
        CurrentLevel = GameManager.PlayerLevel;
        currentExp = GameManager.PlayerExp;
        RefreshExp(false);
        // The button starts hidden; OnLevelUp then runs once to decide its state from the stored
        // tier.
        GiftbagButton.SetActive(false);
        Messenger.AddListener("Player_LevelUP", OnLevelUp);
        OnLevelUp();
        Messenger.AddListener("FPSUILocalization", OnLocalize);
    }

    void OnLocalize()
    {
        LevelLabel.text = Localization.Format("lb-Lv", currentLevel);
    }

    void OnLevelUp()
    {
        DateTime now;
        uint level = GameManager.PlayerLevel;
        int type = GameManager.GiftType;
        long time = GameManager.GiftTime;

        // Tiers 0 to 3 are live and any higher tier hides the button. Reaching level 3, 8 or 15
        // raises the tier by one and restarts the timer. The checks fall through, so a level-15
        // player with tier 0 lands on tier 3 in one call.
        if (type <= 3)
        {
            if (type == 0)
            {
                // Tier 0 keeps the time at 0, so below level 3 the elapsed time exceeds the window
                // and the button stays hidden.
                time = 0;

                if (level >= 3)
                {
                    type = 1;
                    now = System.DateTime.UtcNow;
                    time = now.Ticks;
                }
            }
            if (type == 1 && level >= 8)
            {
                type = 2;
                now = System.DateTime.UtcNow;
                time = now.Ticks;
            }
            if (type == 2 && level >= 15)
            {
                type = 3;
                now = System.DateTime.UtcNow;
                time = now.Ticks;
            }
            if (type == 3)
            {
                now = System.DateTime.UtcNow;
                // 1728000000000 ticks at 100 ns each is 172800 seconds, the same window Update
                // counts down. Once tier 3's window has passed it becomes tier 4, which both
                // OnLevelUp and Update treat as closed.
                if (now.Ticks - time > 1728000000000L)
                {
                    type = 4;
                }
            }

            // The tier and start time are written back so they carry over between calls and feed
            // Update.
            GameManager.GiftType = type;
            GameManager.GiftTime = time;

            if (System.DateTime.UtcNow.Ticks - time > 1728000000000L)
            {
                GiftbagButton.SetActive(false);
            }
            else
            {
                GiftbagButton.SetActive(true);
            }
        }
        else
        {
            GiftbagButton.SetActive(false);
        }
    }

    public void ChargeStamina()
    {
        ActionManager.Instance.ShowPurchaseStamina(null);
    }


    public void Update()
    {
        // Each assignment goes through a setter that does nothing unless the value changed, so
        // polling every frame redraws only on change.
        CurrentCash = GameManager.PlayerCash;
        CurrentDiamond = GameManager.PlayerDiamond;
        CurrentExp = GameManager.PlayerExp;
        CurrentStamina = ActionManager.Instance.GetCurrentStamine();

        // On every 60th frame, a gift bag already bought for the current tier zeroes GiftTime,
        // which pushes the elapsed time past the window and hides the button.
        if (Time.frameCount % 60 == 0)
        {
            var type = GameManager.GiftType;
            if (type < 4)
            {
                if (AlreadyBuyGiftbag(type))
                {
                    GameManager.GiftTime = 0;
                }
                var now = System.DateTime.UtcNow;

                if ((now.Ticks - GameManager.GiftTime) > 1728000000000L)
                {
                    if (GiftbagButton.activeSelf)
                        GiftbagButton.SetActive(false);
                }
                else
                {
                    if (!GiftbagButton.activeSelf)
                        GiftbagButton.SetActive(true);
                }
            }
        }

        if (Time.frameCount % 60 == 0)
        {
            if (GiftbagButton.activeSelf)
            {
                // Remaining seconds are 172800 + (GiftTime - now)/10^7, clamped at 0 and shown as
                // hours:minutes. A start one hour ago gives -3600 s, so 169200 s, shown as
                // (47:00).
                var time = GameManager.GiftTime - System.DateTime.UtcNow.Ticks;
                var second = 172800L + time / 10000000L;

                if (second < 0) second = 0;
                GiftTimeLabel.text = "(" + (second / 3600).ToString("00") + ":"
                    + (second % 3600 / 60).ToString("00") + ")";
            }
        }
    }

    /// <summary>
    /// Returns whether the gun tied to the tier was bought; tiers 2 and 3 count as bought if either
    /// of their two guns was. Any other tier, 0 included, returns false.
    /// </summary>
    bool AlreadyBuyGiftbag(int giftType)
    {
        bool hasBuy = false;

        GunModel gun, gun1, gun2, gun3, gun4;
        switch (giftType)
        {
            case 1:
                gun = ItemsDataBase.Instance.GetGunByPName("zhuqiang06");
                hasBuy = gun.IsPurchased;
                break;
            case 2:
                gun1 = ItemsDataBase.Instance.GetGunByPName("zhuqiang09");
                gun2 = ItemsDataBase.Instance.GetGunByPName("fuqiang02");
                hasBuy = gun1.IsPurchased || gun2.IsPurchased;
                break;
            case 3:
                gun3 = ItemsDataBase.Instance.GetGunByPName("zhuqiang13");
                gun4 = ItemsDataBase.Instance.GetGunByPName("fuqiang05");
                hasBuy = gun3.IsPurchased || gun4.IsPurchased;
                break;
        }

        return hasBuy;
    }

    /// <summary>
    /// Grants experience with an empty callback; the bar catches up through Update and RefreshExp.
    /// </summary>
    public void TestAdd100Exp()
    {
        GameManager.PlusPlayerExp(100, delegate()
        {
        });
    }

    public void TestAdd1000Exp()
    {
        GameManager.PlusPlayerExp(1000, delegate()
        {
        });
    }

    /// <summary>
    /// Unsubscribes both Messenger handlers that Start added.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener("Player_LevelUP", OnLevelUp);
        Messenger.RemoveListener("FPSUILocalization", OnLocalize);
    }
}
