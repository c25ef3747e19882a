/*
 * Runs a numbered, click-through tutorial overlay. The step number stored in
 * GameManager.GuideStepNumber picks a handler from a dictionary. The handler points the guide
 * button and tip at one real UI control. Clicking the guide button runs that control's own action,
 * advances the step and broadcasts Guide_Step, which shows the next step. Start builds the step
 * table, then moves a resumed step number back to the start of its mission or on to the next one
 * (checking saved level stars where needed), subscribes to Guide_Step and fires it once. Controls
 * created at runtime are polled with short Invoke delays until they exist, and steps -2 and 50
 * disable the whole overlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataEditor;
using belranex.UI;

public class GuideUI : MonoBehaviour
{
    public GuideTip Tip;
    public GuideUIButton GuideButton;
    public GameObject BG;

    /// <summary>
    /// The pending target and the action to run when the guide button is clicked; a click only
    /// counts while both are set.
    /// </summary>
    private GameObject _currentButton;
    private Action _onGuideClick;

    public GameObject MainMapButton;

    public GameObject LevelList;
    public GameObject MapStartButton;
    public GameObject PrepareStartButton;

    public GameObject SevenDayLoginButton;
    public GameObject SevenDayList;
    public GameObject SevenCloseButton;

    public GameObject MainWarehouseButton;
    public UIModelState WareUIModelState;
    public GameObject WareAdvanceButton;
    public GameObject WareFirstUpgradeButton;
    public GameObject BackButton;

    public GameObject MainMissionButton;
    public GameObject MissionList;

    public PrepareWeaponItem PrepareSecondaryWeapon;

    public GameObject MainLotteryButton;
    public GameObject LotteryGoldOneButton;
    public GameObject LotteryRewardOKButton;
    public GameObject Ally2Button;
    public GameObject WareItemNext;
    public GameObject EquipAllyRightButton;

    /// <summary>
    /// Maps step numbers to handlers; several steps share one handler, and InitGuideStepNumber may
    /// replace entries with PassStep to skip them.
    /// </summary>
    private Dictionary<int, Action> _guideActionDic;
	// Use this for initialization
	void Start ()
	{
        // The table must exist before InitGuideStepNumber runs, because that method overwrites
        // entries in it; the first Broadcast then shows whatever step the number now points at.
        InitGuideActionDic();
        InitGuideStepNumber();
        Messenger.AddListener("Guide_Step", OnGuideStep);
        Messenger.Broadcast("Guide_Step");
    }

    private void InitGuideStepNumber()
    {
        //**檢查GuideStepNumber是否在範圍內，不是回教學開始
        int guideStep = GameManager.GuideStepNumber;
        // Anything outside 1..49 ends the guide: for example 0, 50 or the stored -2 all become -2,
        // whose handler is EndGuide.
        if (guideStep < 1 || guideStep > 49)
        {
            int backIndex = -2;
            GameManager.GuideStepNumber = backIndex;
            guideStep = backIndex;
            return;
        }
        //**檢查GuideStepNumber是否卡在特殊劇本頭，GenerateMap無法辨認，先回頭
        switch (guideStep)
        {
            // These are the first steps of each mission, which can be resumed as they are.
            case 1:
            case 8:
            case 11:
            case 15:
            case 22:
            case 25:
            case 35:
            case 39: return;
        }

        //**檢查前置關卡是否有通過
        if (guideStep < 8)
        {
            // Steps 2..7 belong to the first battle; if level 1 of chapter 1 already has stars,
            // resume at mission 1 (step 8), otherwise replay from step 1.
            if (HasCompleted(1))
                GameManager.GuideStepNumber = 8;
            else
                GameManager.GuideStepNumber = 1;
        }
        else if (guideStep < 11)
        {
            //8, 9
            if (guideStep > 9)
                GameManager.GuideStepNumber = 11;
            else
                GameManager.GuideStepNumber = 8;
        }
        else if (guideStep < 15)
        {
            //11, 12, 13
            if (guideStep > 13)
                GameManager.GuideStepNumber = 15;
            else
                GameManager.GuideStepNumber = 11;
        }

        else if (guideStep < 22)
        {
            // Steps 16..21 resume at mission 4 (step 22) if level 2 has stars, otherwise at step
            // 15 to replay that battle.
            if (HasCompleted(2))
                GameManager.GuideStepNumber = 22;
            else
                GameManager.GuideStepNumber = 15;
        }
        else if (guideStep < 25)
        {
            // Step 23 goes back to 22, while 24, the last step of that mission, moves on to 25.
            if (guideStep > 23)
                GameManager.GuideStepNumber = 25;
            else
                GameManager.GuideStepNumber = 22;
        }
        else if (guideStep < 35)
        {
            //25, 26, 27, 28, 29
            if (guideStep > 29)
            {
                //Change Weapon
                if (HasCompleted(3))
                {
                    // Steps 30..34 with level 3 starred move on to the lottery mission at 35.
                    GameManager.GuideStepNumber = 35;
                }
                else
                {
                    // Otherwise replay from 25, with steps 28, 29 and 30 turned into PassStep.
                    // After the map start click at step 27, the number goes to 28, and PassStep
                    // chains 28 to 29 to 30 to 31, landing on the prepare start button.
                    GameManager.GuideStepNumber = 25;
                    _guideActionDic[28] = PassStep;
                    _guideActionDic[29] = PassStep;
                    _guideActionDic[30] = PassStep;
                }
            }
            else
                GameManager.GuideStepNumber = 25;
        }

        else if (guideStep < 39)
        {
            // Step 36 goes back to 35; 37 and 38 move on to 39.
            if (guideStep > 36)
                GameManager.GuideStepNumber = 39;
            else
                GameManager.GuideStepNumber = 35;
        }
        else if (guideStep < 51)
        {
            if (guideStep > 46)
            {
                // For steps 47..49 the battle is replayed from 39 with steps 42..47 skipped. After
                // step 41, PassStep chains 42 through 47 and stops at 48, the prepare start
                // button.
                GameManager.GuideStepNumber = 39;
                _guideActionDic[42] = PassStep;
                _guideActionDic[43] = PassStep;
                _guideActionDic[44] = PassStep;
                _guideActionDic[45] = PassStep;
                _guideActionDic[46] = PassStep;
                _guideActionDic[47] = PassStep;
            }
            else
                GameManager.GuideStepNumber = 39;
        }
        else
        {
            GameManager.GuideStepNumber = -2;
        }
    }
    /// <summary>
    /// Returns true if any normal-type chapter 1 MapLevel record with this Number has at least one
    /// star.
    /// </summary>
    private bool HasCompleted(int level)
    {
        var completed = false;
        List<string> keys;
        GDEDataManager.GetAllDataKeysBySchema("MapLevel", out keys);
        keys.ForEach((key) =>
        {
            GDEMapLevelData data;
            GDEDataManager.DataDictionary.TryGetCustom(key, out data);
            if (data.Type == GDEMapLevelData.TYPE_NORMAL && data.Chapter == 1 && data.Stars > 0 && data.Number == level)
            {
                completed = true;
                // This return only ends the current lambda call; ForEach goes on with the
                // remaining keys, but completed stays true once set.
                return;
            }
        });
        return completed;
    }
    private void InitGuideActionDic()
    {
        // Steps with no entry here (5..7, 19..21, 32..34 and 49) fall to DefaultGuide in
        // OnGuideStep, which hides the overlay.
        _guideActionDic = new Dictionary<int, Action>();
        _guideActionDic.Add(-2, EndGuide);
        //劇本開始
        _guideActionDic.Add(1, GuideClickMainMapButton);
        _guideActionDic.Add(2, GuidSelectLevel0);
        _guideActionDic.Add(3, GuideClickMapStartButton);
        _guideActionDic.Add(4, GuideClickPrepareStartButton);

        //任務1：登入獎勵
        _guideActionDic.Add(8, GuideClickLogin7Button);
        _guideActionDic.Add(9, GuideGetSevenDayReward);
        _guideActionDic.Add(10, GuideCloseSevenButton);

        //任務2：獲得武器升級材料
        _guideActionDic.Add(11, GuideClickWarehouseButton);
        _guideActionDic.Add(12, GuideWareAdvanceWeaponButton);
        _guideActionDic.Add(13, GuideWareFirstUpgradeWeaponButton);
        _guideActionDic.Add(14, GuideBackButton);

        //任務3：獲得副武器
        _guideActionDic.Add(15, GuideClickMainMapButton);
        _guideActionDic.Add(16, GuidSelectLevel1);
        _guideActionDic.Add(17, GuideClickMapStartButton);
        _guideActionDic.Add(18, GuideClickPrepareStartButton);

        //任務4：每日任務
        _guideActionDic.Add(22, GuideClickMissionButton);
        _guideActionDic.Add(23, GuideMissionUpgradeWeapon);
        _guideActionDic.Add(24, GuideBackButton);

        //任務5：獲得狙擊槍
        _guideActionDic.Add(25, GuideClickMainMapButton);
        _guideActionDic.Add(26, GuidSelectLevel2);
        _guideActionDic.Add(27, GuideClickMapStartButton);

        //Using Sniper
        _guideActionDic.Add(28, GuideClickPrepareSecondaryWeapon);
        _guideActionDic.Add(29, GuideWareFirstUpgradeWeaponButton);
        _guideActionDic.Add(30, GuideBackButton);
        _guideActionDic.Add(31, GuideClickPrepareStartButton);

        //任務6：扭蛋
        _guideActionDic.Add(35, GuideLottery);
        _guideActionDic.Add(36, GuideLotteryGoldOne);
        _guideActionDic.Add(37, GuideRewardLottery);
        _guideActionDic.Add(38, GuideBackButton);

        //任務7：出戰輔助武器職業
        _guideActionDic.Add(39, GuideClickMainMapButton);
        _guideActionDic.Add(40, GuidSelectLevel3);
        _guideActionDic.Add(41, GuideClickMapStartButton);

        //Using Ally
        _guideActionDic.Add(42, GuideWareEquipAlly);
        _guideActionDic.Add(43, GuideSelectAllyNext);
        _guideActionDic.Add(44, GuideSelectAllyNext);
        _guideActionDic.Add(45, GuideEquipAllyRight);
        _guideActionDic.Add(46, GuideWareFirstUpgradeAllyButton);
        _guideActionDic.Add(47, GuideBackButton);
        _guideActionDic.Add(48, GuideClickPrepareStartButton);
        _guideActionDic.Add(50, EndGuide);
    }

    public void OnGuideStep()
    {
        // The background is shown first; DefaultGuide hides it again for steps that have no
        // handler.
        BG.SetActive(true);
        // Until GuideButton is assigned, this retries itself every 0.01 seconds.
        if (GuideButton != null)
        {
            GuideButton.gameObject.SetActive(true);
            if (_guideActionDic.ContainsKey(GameManager.GuideStepNumber))
                _guideActionDic[GameManager.GuideStepNumber]();
            else
                DefaultGuide();
        }
        else
            Invoke("OnGuideStep", 0.01f);
        return;
    }

    public void OnGuideButtonClick()
    {
        // The pending state is cleared before the broadcast because the next step's handler sets
        // it again during that broadcast. Clearing it afterwards would wipe the new target.
        if (_currentButton != null && _onGuideClick != null)
        {
            _onGuideClick();
            _currentButton = null;
            _onGuideClick = null;
            GameManager.GuideStepNumber += 1;
            Messenger.Broadcast("Guide_Step");
        }
    }

    private void SetGuideButton(GameObject targetButton, Action targetAction, string tip = null)
    {
        _currentButton = targetButton;
        _onGuideClick = targetAction;
        GuideButton.SetTargetPosition(_currentButton);
        Tip.SetValue(tip);
    }

    void Update()
    {
        // The target is followed every frame so the guide button stays on the control if the
        // control moves.
        if (_currentButton != null)
            GuideButton.SetTargetPosition(_currentButton);
    }

    private void DefaultGuide()
    {
        // Hides the guide button, background and tip, and drops any pending target, so clicks do
        // nothing until a later step sets one.
        GuideButton.gameObject.SetActive(false);
        BG.SetActive(false);
        Tip.SetValue(null);
        _currentButton = null;
        _onGuideClick = null;
    }
    private void PassStep()
    {
        // Advances without a click. Consecutive PassStep entries call each other through the
        // broadcast, so a whole run of steps is skipped at once.
        GameManager.GuideStepNumber += 1;
        Messenger.Broadcast("Guide_Step");
    }

    //**************************** 劇本 開始 *****************************
    private void EndGuide()
    {
        // Disabling the object also stops Update from following a target.
        gameObject.SetActive(false);
    }
    //**************************** 任務劇本 *****************************
    //****************** 任務 1 (Login - 1 2 - 8 ~ 10) *****************
    //**************************** TutorialStep 1 *****************************
    private void GuideClickMainMapButton()
    {
        // Shared by steps 1, 15, 25 and 39, which each begin by opening the map.
        SetGuideButton(MainMapButton, UIManager.Instance.MainPage.OnFirstBtnClick, Localization.Get("guide-tips-begin-game"));
    }
    //**************************** TutorialStep 2 *****************************
    private void GuidSelectLevel0()
    {
        Invoke("SelectLevel0", 0.01f);
    }
    
    private void SelectLevel0()
    {
        MapLevelItem level = null;
        // Only direct children are checked, by exact name; when the item is not there yet, the
        // check is repeated below.
        foreach (Transform item in LevelList.transform)
        {
            if (item.name.Equals("level0"))
            {
                level = item.GetComponent<MapLevelItem>();
                SetGuideButton(level.gameObject, level.OnLevelClick, Localization.Get("guide-tips-choose-level"));
                break;
            }
        }
        if (level == null)
            Invoke("SelectLevel0", 0.01f);//遊戲中斷，或其他因素，導致UI還沒創建，延遲呼叫
    }
    private void GuidSelectLevel1()
    {
        Invoke("SelectLevel1", 0.01f);
    }

    private void SelectLevel1()
    {
        MapLevelItem level = null;
        foreach (Transform item in LevelList.transform)
        {
            if (item.name.Equals("level1"))
            {
                level = item.GetComponent<MapLevelItem>();
                SetGuideButton(level.gameObject, level.OnLevelClick, Localization.Get("guide-tips-choose-level"));
                break;
            }
        }
        if (level == null)
            Invoke("SelectLevel1", 0.01f);//遊戲中斷，或其他因素，導致UI還沒創建，延遲呼叫
    }

    private void GuidSelectLevel2()
    {
        Invoke("SelectLevel2", 0.01f);
    }
    
    private void SelectLevel2()
    {
        // Same polling as SelectLevel0, except the child is looked up with FindChildByName.
        var levelTransform = LevelList.transform.FindChildByName("level2");
        if (levelTransform != null)
        {
            MapLevelItem level = levelTransform.GetComponent<MapLevelItem>();
            SetGuideButton(level.gameObject, level.OnLevelClick, Localization.Get("guide-tips-choose-level"));
        }
        else
            Invoke("SelectLevel2", 0.01f);//遊戲中斷，或其他因素，導致UI還沒創建，延遲呼叫

    }
    private void GuidSelectLevel3()
    {
        Invoke("SelectLevel3", 0.01f);
    }

    private void SelectLevel3()
    {
        var levelTransform = LevelList.transform.FindChildByName("level3");
        if (levelTransform != null)
        {
            MapLevelItem level = levelTransform.GetComponent<MapLevelItem>();
            SetGuideButton(level.gameObject, level.OnLevelClick, Localization.Get("guide-tips-choose-level"));
        }
        else
            Invoke("SelectLevel3", 0.01f);//遊戲中斷，或其他因素，導致UI還沒創建，延遲呼叫
    }
    //**************************** TutorialStep 3 *****************************
    private void GuideClickMapStartButton()
    {
        SetGuideButton(MapStartButton, UIManager.Instance.MapViewPage.OnBtnGoOnClick, Localization.Get("guide-tips-map-start"));
    }
    //**************************** TutorialStep 4 *****************************
    private void GuideClickPrepareStartButton()
    {
        SetGuideButton(PrepareStartButton, GuideClickPrepareStartButton1, Localization.Get("guide-tips-prepare-start"));
    }

    private void GuideClickPrepareStartButton1()
    {
        // Adds the gap between maximum and current stamina, which fills stamina: for example, max
        // 30 and current 12 adds 18. Every item's stock is also set to 1 before the battle starts.
        ActionManager.Instance.Add(ActionManager.CurrentMaxStamina - ActionManager.Instance.Stamina);
        foreach (var item in ItemsDataBase.Instance.GetAllItems())
        {
            item.ItemsStock = 1;
        }
        UIManager.Instance.PrepareViewPage.OnBtnStartClick();
    }
    //**************************** TutorialStep 8 *****************************
    private void GuideClickLogin7Button()
    {
        SetGuideButton(SevenDayLoginButton, UIManager.Instance.MainPage.OnSevenDaySignInClick, Localization.Get("guide-tips-main-login7"));
    }
    //*************************** TutorialStep 9 *****************************
    private void GuideGetSevenDayReward()
    {
        Invoke("GuideGetSevenDayReward1", 0.01f);
    }

    private void GuideGetSevenDayReward1()
    {
        SignInItemInfo signInItemInfo = null;
        foreach (Transform item in SevenDayList.transform)
        {
            if (item.name.Equals("SignInItem0"))
            {
                signInItemInfo = item.GetComponent<SignInItemInfo>();
                // The highlighted control is the first sign-in item's button, but the action run
                // on click is the popup's OnReceive.
                SetGuideButton(signInItemInfo.GetButton.gameObject, UIManager.Instance.servenDayPopupPage.OnReceive, Localization.Get("guide-tips-get-reward"));
                break;
            }
        }
        if (signInItemInfo == null)
            Invoke("GuideGetSevenDayReward1", 0.01f);//遊戲中斷，或其他因素，導致UI還沒創建，延遲呼叫

    }
    //**************************** TutorialStep 10 *****************************
    private void GuideCloseSevenButton()
    {
        // No tip is passed, so the tip is cleared for this step.
        SetGuideButton(SevenCloseButton, UIManager.Instance.servenDayPopupPage.OnCloseBtnClick);
    }
    //****************** 任務 2 (獲得武器升級材料 - 11 ~ 14) *****************
    //**************************** TutorialStep 11 *****************************
    private void GuideClickWarehouseButton()
    {
        SetGuideButton(MainWarehouseButton, UIManager.Instance.MainPage.OnWeaponClick, Localization.Get("guide-tips-goto-warehouse"));
    }
    //**************************** TutorialStep 12 *****************************
    private void GuideWareAdvanceWeaponButton()
    {
        SetGuideButton(WareAdvanceButton, WareUIModelState.SpecialCompoUpgrade, Localization.Get("guide-tips-advance-weapon"));
    }
    //**************************** TutorialStep 13 *****************************
    private void GuideWareFirstUpgradeWeaponButton()
    {
        SetGuideButton(WareFirstUpgradeButton, WareUIModelState.FirstCompoUpgrade, Localization.Get("guide-tips-upgrade-weapon"));
    }
    private void GuideWareFirstUpgradeAllyButton()
    {
        SetGuideButton(WareFirstUpgradeButton, WareUIModelState.FirstCompoUpgrade, Localization.Get("guide-tips-upgrade-ally"));
    }
    //**************************** TutorialStep 14 *****************************
    private void GuideBackButton()
    {
        // Shared by steps 14, 24, 30, 38 and 47, each ending a mission or sub-sequence.
        SetGuideButton(BackButton, UIManager.Instance.BackPage);
    }
    //****************** 任務 3 (獲得副武器 - 15 ~ 18) *****************
    //****************** 任務 4 (每日任務 - 22 23) *****************
    //**************************** TutorialStep 22 *****************************
    private void GuideClickMissionButton()
    {
        SetGuideButton(MainMissionButton, UIManager.Instance.MainPage.OnBtnMissionClick, Localization.Get("guide-tips-daily-mission"));
    }
    //**************************** TutorialStep 23 *****************************
    private void GuideMissionUpgradeWeapon()
    {
        Invoke("GuideMissionUpgradeWeapon1", 0.01f);
    }
    private void GuideMissionUpgradeWeapon1()
    {
        // Polls every 0.01 seconds until the first mission item exists, then targets its receive
        // button.
        var missionTransform = MissionList.transform.FindChildByName("mission0");
        if (missionTransform != null)
        {
            var mission = missionTransform.GetComponent<MissionItem>();
            SetGuideButton(mission.ReceiveButton, mission.OnReceiveClick, Localization.Get("guide-tips-get-reward"));
        }
        else
            Invoke("GuideMissionUpgradeWeapon1", 0.01f);
    }
    //****************** 任務 5 (獲得狙擊槍 - 25 ~ 31) *****************
    //**************************** TutorialStep 28 *****************************
    private void GuideClickPrepareSecondaryWeapon()
    {
        // The target is the prepare screen's secondary weapon slot; clicking it runs that slot's
        // own OnItemClick.
        SetGuideButton(PrepareSecondaryWeapon.gameObject, PrepareSecondaryWeapon.OnItemClick, Localization.Get("guide-tips-prepare-sniper"));
    }
    //**************************** TutorialStep 35 35-38*****************************
    private void GuideLottery()
    {
        SetGuideButton(MainLotteryButton, UIManager.Instance.MainPage.OnLotteryClick, Localization.Get("guide-tips-goto-lottery"));
    }
    private void GuideLotteryGoldOne()
    {
        SetGuideButton(LotteryGoldOneButton, UIManager.Instance.LotteryViewPage.BuyOneGold, Localization.Get("guide-tips-lottery-goldone"));
    }
    private void GuideRewardLottery()
    {
        SetGuideButton(LotteryRewardOKButton, UIManager.Instance.LotteryRewardPage.Close);
    }
    //**************************** TutorialStep 39 39-41, 42-48*****************************
    //**************************** TutorialStep 42 43-45 46-47 ******************************
    private void GuideWareEquipAlly()
    {
        SetGuideButton(Ally2Button, GuideWareEquipAlly1, Localization.Get("guide-tips-prepare-ally"));
    }

    private void GuideWareEquipAlly1()
    {
        // Opens the ally selection from the prepare page; the guide then steps through it with
        // Next at steps 43 and 44.
        UIManager.Instance.PrepareViewPage.OnWeaponClick(ItemTypes.Ally, -1);
    }

    private void GuideSelectAllyNext()
    {
        SetGuideButton(WareItemNext, WareUIModelState.Next);
    }
    private void GuideEquipAllyRight()
    {
        var ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        // The equip step is shown only when Ally_02 has IdxEquiped 0.
        if (ally.IdxEquiped == 0)
            SetGuideButton(EquipAllyRightButton, WareUIModelState.EquipRight, Localization.Get("guide-tips-equip-ally2"));
        else
        {
            _currentButton = null;
            _onGuideClick = null;
            // Otherwise the pending target is cleared and 2 is added, skipping the equip and
            // upgrade steps: step 45 becomes 47, the back button.
            GameManager.GuideStepNumber += 2;
            Messenger.Broadcast("Guide_Step"); 
        }
    }
}
