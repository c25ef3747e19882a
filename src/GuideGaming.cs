/*
 * Runs an in-game tutorial as numbered steps held in GameManager.GuideStepNumber. Each step change
 * is announced with the "Guide_Step" message, and OnGuideStep then looks the number up in a table
 * of step actions; numbers not in the table hide the overlay and wait. A step finishes in one of
 * three ways: a click on the highlighted button, a condition seen by polling through delayed
 * Invoke calls, or a press and release of fire. Each of these increments the number and broadcasts
 * again. A shared highlight target and click action record what the current step waits for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using UnityStandardAssets.CrossPlatformInput;

public class GuideGaming : MonoBehaviour 
{
    public GameObject Tip;
    public GuideGamingButton GuideButton;
    public GameObject BG;
    
    /// <summary>
    /// Target the guide button follows. A click advances the step only while both this and
    /// _onGuideClick are non-null.
    /// </summary>
    GameObject _currentButton;
    Action _onGuideClick;

    public GameObject UICamera;
    public UGuiCrossHair Sight;
    public UGuiTouchSwipePad SwipePad;
    public GameObject FireButton;
    public GameObject MainMenuButton;
    public PlayerTurnButton PlayerTurnManager;
    public GameObject TurnLeftButton;
    public GameObject WeaponButtons;
    public GameObject ChangeWeaponButton;
    public GameObject SniperScopeButton;
    public GameObject PauseButton;

    Dictionary<int, Action> _guideActionDic;

    /// <summary>
    /// State flags for the polled steps. _flagAim becomes 0 once the UI camera is seen active.
    /// _flagFire becomes 0 when the attack step starts, 1 on press, and -1 again on release.
    /// </summary>
    int _flagAim = -1;
    int _flagFire = -1;

    /// <summary>
    /// The listener is registered before the first broadcast, so the step already stored in
    /// GameManager runs at once.
    /// </summary>
    public void Start()
    {
        _flagAim = -1;
        _flagFire = -1;
        DisableButtons();
        InitGuideActionDic();
        Messenger.AddListener("Guide_Step", OnGuideStep);
        Messenger.Broadcast("Guide_Step");
    }

    /// <summary>
    /// Steps 19 and 49 pass straight through, so 19 leads to 20 (drone) and 49 to 50 (end); both -2
    /// and 50 end the guide. Dictionary.Add throws on a duplicate key, so each number may appear
    /// only once.
    /// </summary>
    void InitGuideActionDic()
    {
        _guideActionDic = new Dictionary<int, Action>();
        _guideActionDic.Add(-2, EndGuide);
        _guideActionDic.Add(5, GuideAimEnemy);
        _guideActionDic.Add(6, GuideAttackEnemy);
        _guideActionDic.Add(7, GuideClickMainMenuButton);

        _guideActionDic.Add(19, PassStep);
        _guideActionDic.Add(20, GuideUseUAV);
        _guideActionDic.Add(21, GuideClickMainMenuButton);

        _guideActionDic.Add(32, GuideChangeWeapon);
        _guideActionDic.Add(33, GuideUseSniperscope);
        _guideActionDic.Add(34, GuideClickMainMenuButton);

        _guideActionDic.Add(49, PassStep);
        _guideActionDic.Add(50, EndGuide);
    }

    /// <summary>
    /// Shows the overlay before dispatching, so each listed step starts with it visible unless its
    /// action hides it. An unlisted number such as 8 goes to DefaultGuide.
    /// </summary>
    void OnGuideStep()
    {
		GuideButton.gameObject.SetActive( true );
        BG.SetActive(true);
        if (_guideActionDic.ContainsKey(GameManager.GuideStepNumber))
        {
            _guideActionDic[GameManager.GuideStepNumber]();
        }
        else
        {
            DefaultGuide();
        }
    }

    /// <summary>
    /// The attack step sets a null action, so this does nothing there and OnFireEnd advances
    /// instead. Example: at step 32 a click runs GuideChangeWeapon1, the number becomes 33, and the
    /// rebroadcast starts GuideUseSniperscope.
    /// </summary>
    void OnGuideButtonClick()
    {
        if (_currentButton != null && _onGuideClick != null)
        {
            _onGuideClick();
            _currentButton = null;
            _onGuideClick = null;
            GameManager.GuideStepNumber++;
            Messenger.Broadcast("Guide_Step");
        }
    }

    /// <summary>
    /// Tip-only step: nothing is highlighted and the background is hidden, then targetAction starts
    /// the polling that waits for the player.
    /// </summary>
    void SetGuideTip(Action targetAction, string tip)
    {
        _currentButton = null;
        _onGuideClick = null;
        GuideButton.gameObject.SetActive(false);
        BG.SetActive(false);
        Tip.SetActive(true);
        Tip.GetComponentInChildren<Text>().text = tip;
        targetAction();
    }

    void SetGuideButton(GameObject targetButton, Action targetAction, string tip=null)
    {
        BG.SetActive(true);
        GuideButton.gameObject.SetActive(true);
        _currentButton = targetButton;
        _onGuideClick = targetAction;
        GuideButton.SetTargetPosition(_currentButton);
        if (tip != null)
        {
            Tip.SetActive(true);
            Tip.GetComponentInChildren<Text>().text = tip;
        }
        else
        {
            Tip.SetActive(false);
        }
    }

    void DisableButtons()
    {
        PauseButton.SetActive(false);
        WeaponButtons.SetActive(false);
    }

    void EnableButtons()
    {
        PauseButton.SetActive(true);
        WeaponButtons.SetActive(true);
    }

    /// <summary>
    /// Repositions the highlight every frame so it follows the target if that object moves.
    /// </summary>
    void Update()
    {
        if(_currentButton != null)
        {
            GuideButton.SetTargetPosition(_currentButton);
        }
    }

    /// <summary>
    /// Deactivating this object stops Update and leaves the pause and weapon buttons available for
    /// normal play.
    /// </summary>
    void EndGuide()
    {
        EnableButtons();
        gameObject.SetActive(false);
    }

    void DefaultGuide()
    {
        GuideButton.gameObject.SetActive(false);
        BG.SetActive(false);
        Tip.SetActive(false);
        _currentButton = null;
        _onGuideClick = null;
    }

    void PassStep()
    {
        GameManager.GuideStepNumber++;
        Messenger.Broadcast("Guide_Step");
    }

    #region AimEnemy

    void GuideAimEnemy()
    {
        FireButton.SetActive(false);
        ChangeWeaponButton.SetActive(false);
        SetGuideTip(GuideAimEnemy1, Localization.Get("guide-tips-aim-enemy"));
    }

    /// <summary>
    /// Polls every 0.01 seconds by invoking itself by name, so renaming the method breaks the loop.
    /// The UI camera must be seen active and then inactive; only then does it wait one second and
    /// start checking the aim.
    /// </summary>
    void GuideAimEnemy1()
    {
        if (_flagAim == -1)
        {
            if (UICamera.activeSelf)
            {
                _flagAim = 0;
            }
            Invoke( "GuideAimEnemy1", 0.01f);
        }
        else if (_flagAim == 0)
        {
            if (!UICamera.activeSelf)
            {
                _flagAim = -1;
                Invoke( "GuideAimEnemy2", 1f);
            }
            else
            {
                Invoke( "GuideAimEnemy1", 0.01f);
            }
        }
    }

    /// <summary>
    /// Once the crosshair is on an enemy, fire and weapon change return, TimeManager.SlowTime is
    /// called and swiping is locked. The step then moves from 5 to 6.
    /// </summary>
    void GuideAimEnemy2()
    {
        if (Sight.IsAimEnemy())
        {
            FireButton.SetActive(true);
            ChangeWeaponButton.SetActive(true);
            TimeManager.SlowTime(0f, 1000f, false);
            SwipePad.CanMove = false;
            GameManager.GuideStepNumber++;
            Messenger.Broadcast("Guide_Step");
        }
        else
        {
            Invoke( "GuideAimEnemy2", 0.01f);
        }
    }

    #endregion

    #region AttackEnemy

    void GuideAttackEnemy()
    {
        _flagFire = 0;
        SetGuideButton(FireButton, null, Localization.Get("guide-tips-attack-enemy"));
    }

    /// <summary>
    /// The flag counts only the first press after the attack step starts. That press is forwarded
    /// to the player, the TimeManager effect from GuideAimEnemy2 is stopped and swiping is
    /// unlocked.
    /// </summary>
    public void OnFireBegin()
    {
        if (_flagFire == 0)
        {
            _flagFire = 1;
            PlayerController.Instance.OnFireButtonClickBegin();
            TimeManager.StopSlowTimeWithTag(null);
            SwipePad.CanMove = true;
            Tip.SetActive(false);
            BG.SetActive(false);
        }
	}

    /// <summary>
    /// Acts only after a counted press, so a release without a press is ignored. It forwards the
    /// release, clears the highlight and moves from step 6 to 7.
    /// </summary>
    public void OnFireEnd()
    {
        if (_flagFire == 1)
        {
            _flagFire = -1;
            PlayerController.Instance.OnFireButtonClickEnd();
            GuideButton.gameObject.SetActive(false);
            _currentButton = null;
            _onGuideClick = null;
            GameManager.GuideStepNumber++;
            Messenger.Broadcast("Guide_Step");
        }
    }

    #endregion

    #region GuideClickMainMenuButton

    void GuideClickMainMenuButton()
    {
        Tip.SetActive(false);
        BG.SetActive(false);
        GuideButton.gameObject.SetActive(false);
        GuideClickMainMenuButton1();
    }

    /// <summary>
    /// Polls until the main menu button is active in the hierarchy. The click action binds to the
    /// GamingManager instance present at that moment.
    /// </summary>
    void GuideClickMainMenuButton1()
    {
        if (MainMenuButton.activeInHierarchy)
        {
            BG.SetActive(true);
            GuideButton.gameObject.SetActive(true);
            GuideButton.SetTargetPosition(MainMenuButton);
            _currentButton = MainMenuButton;
            _onGuideClick = GamingManager.Instance.Menu;
            Tip.SetActive(true);
            Tip.GetComponentInChildren<Text>().text = Localization.Get("guide-tips-backto-main");
        }
        else
        {
            Invoke( "GuideClickMainMenuButton1", 0.01f);
        }
    }

    #endregion


    #region GuideTurnLeft

    void GuideTurnLeft()
    {
        SetGuideButton(TurnLeftButton, GuideTurnLeft1, Localization.Get("guide-tips-move-leftorright"));
    }

    void GuideTurnLeft1()
    {
        PlayerTurnManager.TurnLeft();
    }

    #endregion

    #region GuideUseUAV

    void GuideUseUAV()
    {
        GuideButton.gameObject.SetActive( false );
        BG.SetActive( true );
        Tip.SetActive( false ); 
        Invoke( "GuideUseUAV1", 0.01f);     
    }

    /// <summary>
    /// Hides every weapon button except the child named exactly "2 - Drone", which becomes the
    /// target with its own click handler. If several children match, the last one wins; if none
    /// does, it retries after 0.01 seconds.
    /// </summary>
    void GuideUseUAV1()
    {
        WeaponButtonItem button = null;
        WeaponButtons.SetActive(true);
        foreach (Transform t in WeaponButtons.transform)
        {
            if (t.name.Equals("2 - Drone"))
            {
                button = t.GetComponent<WeaponButtonItem>();
                GuideButton.gameObject.SetActive( true );
                SetGuideButton(button.gameObject, button.OnItemClick, Localization.Get("guide-tips-use-uav"));
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
        if (button == null)
        {
            Invoke( "GuideUseUAV1", 0.01f);
        }
    }

    #endregion

    #region GuideUseRPG

    void GuideUseRPG()
    {
        GuideButton.gameObject.SetActive( false );
        BG.SetActive( true );
        Tip.SetActive( false );   
        Invoke( "GuideUseRPG1", 0.01f);
    }

    /// <summary>
    /// All children are hidden first and the found button is shown again, leaving it the only
    /// visible weapon button.
    /// </summary>
    void GuideUseRPG1()
    {
        WeaponButtons.SetActive(true);
        Transform button = WeaponButtons.transform.FindChildByName("1 - RPG");
        
        foreach (Transform t in WeaponButtons.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (button != null)
        {
            button.gameObject.SetActive(true);
            WeaponButtonItem rpgButton = button.GetComponent<WeaponButtonItem>();
            SetGuideButton(rpgButton.gameObject, rpgButton.OnItemClick, Localization.Get("guide-tips-use-rpg"));
        }
        else
        {
            Invoke( "GuideUseRPG1", 0.01f);
        }
    }

    #endregion

    #region GuideChangeWeapon

    void GuideChangeWeapon()
    {
        SetGuideButton(ChangeWeaponButton, GuideChangeWeapon1, Localization.Get("guide-tips-changeto-sniper"));
    }

    /// <summary>
    /// Reports the ChangeWeapon virtual button as released through CrossPlatformInputManager.
    /// </summary>
    void GuideChangeWeapon1()
    {
        CrossPlatformInputManager.SetButtonUp("ChangeWeapon");
    }

    #endregion

    #region GuideUseSniperscope

    /// <summary>
    /// The click action is PlayerController.Instance.Sight, bound when this step starts. Clicking
    /// runs it and moves from step 33 to 34.
    /// </summary>
    void GuideUseSniperscope()
    {
        SetGuideButton(SniperScopeButton, PlayerController.Instance.Sight, Localization.Get("guide-tips-aim-sniper"));
    }

    #endregion

}
