/*
 * Drives the tutorial guide through a level scene and the menu scene. Each test steps frames with
 * FrameDriver and asserts the saved GameManager.GuideStepNumber, where the pointer sits, the tip
 * text and which HUD parts show after each simulated tap, swipe or fire. The level tests set the
 * saved step before PlayLevel, wire the guide in the SceneObject builder, then step one frame so
 * the guide reads that state. The menu tests build the pages and both guides, then walk the steps
 * with Tap and PointsAt; Resume and Won relaunch at a saved step to show where each segment
 * restarts. Scene loads are recorded through FrameDriver.SceneLoaded, and the long tests end by
 * requiring FrameDriver.Exceptions to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using belranex.Actions;
using GameDataEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial in a level: the guide over the HUD's buttons, the crosshair, the swipe pad and the
/// weapon bar, as the level scene holds them.
/// </summary>
public class GuideLevelTests : LevelTest
{
    /// <summary>
    /// Set by GuideLevel and read by every helper below, so GuideLevel must run first in each fact
    /// that uses them.
    /// </summary>
    GuideGaming Guide;

    /// <summary>Level 1-1 with one soldier, and the guide on the saved step.</summary>
    void GuideLevel(int step)
    {
        // Set before PlayLevel so the guide starts from this step; the second test shows a saved
        // 19 already read as 20 once GuideLevel returns.
        GameManager.GuideStepNumber = step;
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        // The builder fills the guide's references before it runs: pointer, crosshair and swipe
        // pad as its own children, and the menu button taken from the result page's buttons.
        Guide = SceneObject<GuideGaming>("Guide", g =>
        {
            g.GuideButton = Widgets(Child<GuideGamingButton>(g, "GuideButton"));
            g.Sight = Child<UGuiCrossHair>(g, "Sight");
            g.SwipePad = Child<UGuiTouchSwipePad>(g, "SwipePad");
            g.MainMenuButton = Child<Transform>(Result.Buttons.transform, "Menu").gameObject;
            Widgets(g);
            Child<Text>(g.Tip.transform, "Text");
            // Kept off here; the first test turns it on and then off again to play the scene's
            // opening shot.
            g.UICamera.SetActive(false);
            // Each weapon item takes the name after its four-character prefix, so "1 - RPG" gives
            // "RPG" and "2 - Drone" gives "Drone", while the drone test finds the item by its full
            // child name.
            foreach (var name in new[] { "1 - RPG", "2 - Drone" })
                Child<WeaponButtonItem>(g.WeaponButtons.transform, name).ItemName = name.Substring(4);
            // Each button gets its own place, (1,-1) for the fire button up to (5,-5) for the
            // weapon bar, so AssertPointsAt can tell which one the pointer follows; two buttons at
            // one spot would pass for each other.
            int x = 0;
            foreach (var button in new[] { g.FireButton, g.MainMenuButton, g.ChangeWeaponButton, g.SniperScopeButton, g.WeaponButtons })
                button.transform.position = new Vector3(++x, -x, 0f);
        });
        // One frame lets the guide start on the saved step before any assertion.
        FrameDriver.Step();
    }

    /// <summary>
    /// Null while the tip is hidden, so a test can assert the step's text and the hidden tip with
    /// the same property.
    /// </summary>
    string Tip
    {
        get { return Guide.Tip.activeSelf ? Guide.Tip.GetComponentInChildren<Text>().text : null; }
    }

    /// <summary>The guide's pointer sits on the target.</summary>
    void AssertPointsAt(GameObject target)
    {
        Assert.True(Guide.GuideButton.gameObject.activeSelf);
        // Only x and y are compared; the pointer's z may differ from the target's.
        Assert.Equal(target.transform.position.x, Guide.GuideButton.transform.position.x);
        Assert.Equal(target.transform.position.y, Guide.GuideButton.transform.position.y);
    }

    void Tap()
    {
        // Calls the handler by name, as a click on the pointer would, then one frame lets the step
        // change take effect.
        Guide.SendMessage("OnGuideButtonClick");
        FrameDriver.Step();
    }

    void Swipe(float x, float y)
    {
        // Only the delta is set, and no frame is stepped here, so callers step or wait afterwards.
        Guide.SwipePad.OnDrag(new PointerEventData { delta = new Vector2(x, y) });
    }

    [Fact]
    public void AimFireAndMenuStepsEachWaitForThePlayer()
    {
        // At step 5 the aim step hides the pause, weapon and fire buttons and the pointer, and
        // shows only the aim tip.
        GuideLevel(5);
        Assert.False(Guide.PauseButton.activeSelf);
        Assert.False(Guide.WeaponButtons.activeSelf);
        Assert.False(Guide.FireButton.activeSelf);
        Assert.False(Guide.GuideButton.gameObject.activeSelf);
        Assert.Equal("guide-tips-aim-enemy", Tip);
        // StepUntil returns whether the condition came true within its bound; here the level's
        // single soldier must spawn alive.
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        var soldier = Enemies[0];
        // The camera faces the soldier and then turns 10 degrees about the world's up axis, so he
        // is off the crosshair until the player swipes.
        Camera.main.transform.LookAt(soldier.BodyPosition);
        Camera.main.transform.Rotate(Vector3.up, 10f, Space.World);

        // The scene's opening shot: its camera turns on, then off.
        Guide.UICamera.SetActive(true);
        FrameDriver.Step(3);
        Guide.UICamera.SetActive(false);
        // Sixty idle frames leave the step at 5: waiting alone never passes the aim step, only the
        // swipe below does.
        FrameDriver.Step(60);
        Assert.Equal(5, GameManager.GuideStepNumber);
        Swipe(-100f, 0f);
        Assert.True(FrameDriver.StepUntil(() => GameManager.GuideStepNumber == 6, 5));

        // Time stands still and the view is locked until the fire button is pressed.
        Assert.True(Guide.FireButton.activeSelf);
        // The fire step freezes the game with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);
        AssertPointsAt(Guide.FireButton);
        Assert.Equal("guide-tips-attack-enemy", Tip);
        // A swipe and a tap on the pointer must leave both the camera's rotation and the step
        // unchanged while the fire step waits.
        var view = Camera.main.transform.rotation;
        Swipe(50f, 0f);
        Tap();
        Assert.Equal(view, Camera.main.transform.rotation);
        Assert.Equal(6, GameManager.GuideStepNumber);

        // Pressing fire brings the time scale back to 1 and hides the tip; the step moves to 7
        // only on release, after the soldier dies.
        Guide.OnFireBegin();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Guide.Tip.activeSelf);
        Assert.True(FrameDriver.StepUntil(() => !soldier.IsAlive, 300));
        Guide.OnFireEnd();
        Assert.Equal(7, GameManager.GuideStepNumber);

        // The menu step waits for the result's menu button.
        Assert.False(Guide.GuideButton.gameObject.activeSelf);
        // The pointer comes back only once the result's menu button shows, within 300 frames.
        Assert.True(FrameDriver.StepUntil(() => Guide.GuideButton.gameObject.activeSelf, 300));
        Assert.True(Guide.MainMenuButton.activeInHierarchy);
        AssertPointsAt(Guide.MainMenuButton);
        Assert.Equal("guide-tips-backto-main", Tip);
        // What the start scene left running: the loader that the menu button calls.
        var start = new GameObject("Initialize");
        start.AddComponent<GlobalSettingManager>();
        start.AddComponent<LoadManager>();
        var scenes = new List<string>();
        // Every scene load after this point is recorded, so the tap can be checked to load
        // "Loading" within three frames.
        FrameDriver.SceneLoaded += (scene, additive) => scenes.Add(scene);
        Tap();
        // The step moves to 8 at the tap itself, before any frame runs.
        Assert.Equal(8, GameManager.GuideStepNumber);
        FrameDriver.Step(3);
        Assert.Contains("Loading", scenes);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void UavAndSniperStepsWaitForTheirButtonsAndTheLastStepHandsTheHudBack()
    {
        // One drone in stock gives the drone step something to use; the tap spends it, leaving 0.
        var drones = ItemsDataBase.Instance.GetItem("Drone");
        drones.ItemsStock = 1;
        GuideLevel(19);
        Assert.Equal(20, GameManager.GuideStepNumber);
        var drone = Guide.WeaponButtons.transform.Find("2 - Drone").gameObject;
        Assert.True(FrameDriver.StepUntil(() => Guide.GuideButton.gameObject.activeSelf, 5));
        Assert.True(Guide.WeaponButtons.activeSelf);
        // The drone step shows the weapon bar with the RPG's item hidden, leaving only the drone
        // to tap.
        Assert.False(Guide.WeaponButtons.transform.Find("1 - RPG").gameObject.activeSelf);
        AssertPointsAt(drone);
        Assert.Equal("guide-tips-use-uav", Tip);
        // Thirty frames without a tap leave the step at 20.
        FrameDriver.Step(30);
        Assert.Equal(20, GameManager.GuideStepNumber);
        Tap();
        Assert.Equal(0, drones.ItemsStock);
        Assert.Equal(21, GameManager.GuideStepNumber);
        Assert.False(Guide.GuideButton.gameObject.activeSelf);

        // Each later segment relaunches and plays the level again from its own saved step.
        Relaunch();
        GuideLevel(32);
        AssertPointsAt(Guide.ChangeWeaponButton);
        Assert.Equal("guide-tips-changeto-sniper", Tip);
        FrameDriver.Step(30);
        // The change-weapon tap switches from weapon index 0 to 1 after one frame, and the pointer
        // moves on to the scope button.
        Assert.Equal(0, PlayerController.WeaponsCtrl.CurrentWeaponIndex);
        Tap();
        FrameDriver.Step();
        Assert.Equal(1, PlayerController.WeaponsCtrl.CurrentWeaponIndex);
        AssertPointsAt(Guide.SniperScopeButton);
        Assert.Equal("guide-tips-aim-sniper", Tip);
        Tap();
        // The scope tap narrows the camera to the player's sight field of view and passes to step
        // 34.
        Assert.Equal(PlayerController.Instance.SightFieldOfView, Camera.main.fieldOfView);
        Assert.Equal(34, GameManager.GuideStepNumber);

        // The last level step ends the tutorial and gives the HUD its pause and weapon buttons.
        Relaunch();
        // A saved 49 becomes 50 and ends the tutorial at once: the guide is hidden and the pause
        // and weapon buttons return.
        GuideLevel(49);
        Assert.Equal(50, GameManager.GuideStepNumber);
        Assert.False(GameManager.IsGuiding);
        Assert.False(Guide.gameObject.activeSelf);
        Assert.True(Guide.PauseButton.activeSelf);
        Assert.True(Guide.WeaponButtons.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);
    }

    /// <summary>Level 1-1 is won on the third win of the session's count.</summary>
    belranex.UI.UIPopup WinThirdTime(int step)
    {
        Relaunch();
        // Made before the level, so the victory has a popup scene to open its dialog in.
        var popup = PopupScene();
        GameManager.GuideStepNumber = step;
        // Two earlier wins in the count make this victory the third.
        GameManager.GOSTick = 2;
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        Shoot(Enemies[0]);
        // Shooting the single soldier wins within 5 frames; 5 more give the popup time to open.
        Assert.True(FrameDriver.StepUntil(() => UI.UiStateMachine.currentState is GamingUIStateVictory, 5));
        FrameDriver.Step(5);
        return popup;
    }

    [Fact]
    public void TheThirdWinOffersTheFreeRewardVideoOnlyOutsideTheTutorial()
    {
        // At step 7 the third win opens no dialog; at -2, after the tutorial, it offers the free
        // reward.
        Assert.False(WinThirdTime(7).Dialog.activeSelf);
        var popup = WinThirdTime(-2);
        Assert.True(popup.Dialog.activeSelf);
        Assert.Equal("msg-free-reward", popup.MessageLabel.text);
        // Puts the count back to 0 once the fact is done.
        GameManager.GOSTick = 0;
    }
}

/// <summary>
/// The tutorial in the menu: the guide over the menu scene's pages, with the map, the seven-day
/// sign-in and the lottery pages the earlier tests leave bare.
/// </summary>
public class GuideMenuTests : MenuTest
{
    GuideUI Guide;
    GuidePopup PopupGuide;
    /// <summary>
    /// Collects every scene load after GuideMenu subscribes; the first test expects exactly
    /// "Loading" then "Popup".
    /// </summary>
    readonly List<string> Scenes = new List<string>();

    void GuideMenu()
    {
        SceneObject<MissionManager>("MissionManager", m => m.Stats = new List<Mission>());
        MenuScene();
        new GameObject("LoadManager").AddComponent<LoadManager>().enabled = false;
        FrameDriver.SceneLoaded += (scene, additive) => Scenes.Add(scene);
        // The map cell prefab, given a UICenterOn, becomes the pool's only prefab; Cell finds the
        // cells by the names level0, level1 and so on.
        var cell = Prefab<MapLevelItem>("MapLevelItem", m => m.gameObject.AddComponent<UICenterOn>());
        SceneObject<UIPrefabPoolManager>("Pools", pools => pools.PrefabPoolCollection =
            new List<UIPrefabPool> { new UIPrefabPool { Prefab = cell.AddComponent<UIPoolObject>() } });
        // The map page gets a scroll view, a centering child, both tabs' "Active" parts and its
        // parts: 4 drops, 3 stars and 3 mission labels.
        Ui.MapViewPage = Page<MapViewPage>("MapViewPage", m =>
        {
            m.MapLevelList.gameObject.AddComponent<UIScrollView>();
            Child<UICenterOnChild>(m.MapLevelList, "Center");
            Go(m.BtnTabNormal, "Active");
            Go(m.BtnTabElite, "Active");
            m.DropItems = Parts<LevelDropItem>(m, "Drop", 4);
            m.Stars = Parts<UISprite>(m, "Star", 3).ToList();
            m.Missions = Parts<UILabel>(m, "Mission", 3).ToList();
        });
        Ui.servenDayPopupPage = Page<SevenDayPopup>("SevenDayPopup", p =>
            p.SignInItemPrefab = Prefab<SignInItemInfo>("SignInItem", s => s.rewardItems = Parts<SignInRewardItem>(s, "Reward", 3)));
        Ui.LotteryRewardPage = Page<Lottery.LotteryRewardPage>("LotteryRewardPage", p => p.Items = Parts<Lottery.LotteryRewardItem>(p, "Tile", 10));
        Ui.LotteryViewPage = Page<Lottery.LotteryViewPage>("LotteryViewPage");
        // Passing true finds the warehouse's model state even on an inactive child.
        var ware = Ui.WarehouseViewPage.GetComponentInChildren<UIModelState>(true);
        Guide = SceneObject<GuideUI>("GuideUI", g =>
        {
            g.GuideButton = Widgets(Child<GuideUIButton>(g, "GuideButton"));
            g.Tip = Child<GuideTip>(g, "Tip");
            g.Tip.GuideButton = g.GuideButton.gameObject;
            Widgets(g.Tip);
            g.MainMapButton = Ui.MainPage.FirstBtn;
            g.LevelList = Ui.MapViewPage.MapLevelList.gameObject;
            g.SevenDayList = Ui.servenDayPopupPage.SevenDayList.gameObject;
            g.WareUIModelState = ware;
            // The first upgrade button is compo 0's first detail; the advance button is compo 3's
            // first detail.
            g.WareFirstUpgradeButton = ware.Compos[0].CompoDetail[0].UpgradeBtn.gameObject;
            g.WareAdvanceButton = ware.Compos[3].CompoDetail[0].UpgradeBtn.gameObject;
            g.MissionList = Ui.MissionViewPage.MissionList.gameObject;
            g.PrepareSecondaryWeapon = Ui.PrepareViewPage.WeaponItems[1];
            // The buttons whose pages hold no field for them.
            Widgets(g);
        });
        // The popup scene's guide.
        PopupGuide = SceneObject<GuidePopup>("GuidePopup", g =>
        {
            g.GuideButton = Widgets(Child<GuideUIButton>(g, "GuideButton"));
            Widgets(g);
        });
        Settle();
    }

    /// <summary>
    /// The guide's pointer follows the target and its tip tells the step; a tap on it runs the
    /// target's handler and moves to the next step.
    /// </summary>
    void Tap(GameObject target, string tip = null)
    {
        // The step is read first, so a tap that leaves it unchanged fails; Settle then lets the
        // next page finish opening before the next PointsAt.
        int step = GameManager.GuideStepNumber;
        PointsAt(target, tip);
        Guide.OnGuideButtonClick();
        Assert.True(GameManager.GuideStepNumber > step);
        Settle();
    }

    void PointsAt(GameObject target, string tip)
    {
        int step = GameManager.GuideStepNumber;
        // The target moves to (step, -step), a place only this step uses, so a pointer on it shows
        // it followed this target and not a position left from the step before.
        target.transform.position = new Vector3(step, -step, 0f);
        // The target's name is the failure message, naming the target the pointer did not reach
        // within 30 frames.
        Assert.True(FrameDriver.StepUntil(() => Guide.GuideButton.gameObject.activeSelf && Guide.GuideButton.transform.position == target.transform.position, 30), target.name);
        // A null tip means the tip must be hidden, as for the close and back buttons.
        Assert.Equal(tip, Guide.Tip.gameObject.activeSelf ? Guide.Tip.Text1.text : null);
    }

    GameObject Cell(int index)
    {
        return Ui.MapViewPage.MapLevelList.transform.Find("level" + index).gameObject;
    }

    T Row<T>(UIGrid list, string name) where T : Component
    {
        return list.transform.Find(name).GetComponent<T>();
    }

    /// <summary>The menu launched on the saved step; the step the guide resumes at.</summary>
    int Resume(int saved)
    {
        // The saved step is set before the relaunch, so the value returned is where the guide
        // moved on start; a saved 3 gives 1.
        GameManager.GuideStepNumber = saved;
        Relaunch();
        GuideMenu();
        return GameManager.GuideStepNumber;
    }

    /// <summary>Level 1-number is won, which opens the next, and its menu button brings the player back at the step.</summary>
    void Won(int step, int number)
    {
        Win(number);
        Resume(step);
    }

    static void Win(int number)
    {
        GDEMapLevelData level;
        // Level 1-number gets one star, and level 1-(number+1) is unlocked when the data has it;
        // Win(4) stars MapLevel_1_4_0 and unlocks MapLevel_1_5_0 only if that key exists.
        GDEDataManager.DataDictionary.TryGetCustom("MapLevel_1_" + number + "_0", out level);
        level.Stars = 1;
        if (GDEDataManager.DataDictionary.TryGetCustom("MapLevel_1_" + (number + 1) + "_0", out level))
            level.Locked = false;
    }

    [Fact]
    public void MenuTutorialLeadsEachStepToItsButtonAndEndsAfterTheLast()
    {
        // The network clock must have a UTC time before the menu opens; the sign-in day's button
        // waits on it later.
        NetworkTime.Run(null);
        Assert.True(FrameDriver.StepUntil(() => NetworkTime.UtcNow != null));
        GuideMenu();
        Assert.Equal(1, GameManager.GuideStepNumber);
        PointsAt(Guide.MainMapButton, "guide-tips-begin-game");
        // The tip sits on the side away from the pointer; a tap beside the target shows the hint for 2 s.
        Assert.True(Guide.Tip.Left.activeSelf);
        Assert.False(Guide.Tip.Right.activeSelf);
        // A click beside the target shows the hint animation; after 61 frames it is gone again.
        Guide.GuideButton.OnBgClick();
        Assert.True(Guide.GuideButton.BgAni.activeSelf);
        FrameDriver.Step(61);
        Assert.False(Guide.GuideButton.BgAni.activeSelf);
        Assert.True(PopupGuide.gameObject.activeSelf);
        Assert.False(PopupGuide.BG.activeSelf);
        Tap(Guide.MainMapButton, "guide-tips-begin-game");
        Assert.Same(Ui.MapViewPage, Ui.CurrentViewPage);
        Tap(Cell(0), "guide-tips-choose-level");
        Tap(Guide.MapStartButton, "guide-tips-map-start");
        Assert.Same(Ui.PrepareViewPage, Ui.CurrentViewPage);
        // The start fills the stamina and gives one of each item for the level's steps.
        Tap(Guide.PrepareStartButton, "guide-tips-prepare-start");
        // The level start leaves stamina at its maximum less 6 and every item's stock at exactly
        // 1.
        Assert.Equal(ActionManager.CurrentMaxStamina - 6, ActionManager.Instance.Stamina);
        Assert.All(ItemsDataBase.Instance.GetAllItems(), item => Assert.Equal(1, item.ItemsStock));
        Assert.Equal(new[] { "Loading", "Popup" }, Scenes);

        // The level's steps end on its menu button; the next launch goes on with the sign-in.
        Won(8, 1);
        var rifle = ItemsDataBase.Instance.GetGunByID("01");
        Tap(Guide.SevenDayLoginButton, "guide-tips-main-login7");
        // The day's button shows once the server's time has come.
        var day = Row<SignInItemInfo>(Ui.servenDayPopupPage.SevenDayList, "SignInItem0");
        Assert.True(FrameDriver.StepUntil(() => day.GetButton.gameObject.activeSelf));
        Tap(day.GetButton.gameObject, "guide-tips-get-reward");
        // The first day's reward brings rifle 01 to 10 fragments.
        Assert.True(FrameDriver.StepUntil(() => rifle.CurrentFragments == 10));
        Tap(Guide.SevenCloseButton);
        Assert.False(Ui.servenDayPopupPage.gameObject.activeSelf);
        Tap(Guide.MainWarehouseButton, "guide-tips-goto-warehouse");
        Tap(Guide.WareAdvanceButton, "guide-tips-advance-weapon");
        // The advance step leaves the rifle at advanced level 2, and the upgrade step at damage
        // level 2.
        Assert.Equal(2, rifle.CurrentAdvancedLevel);
        Tap(Guide.WareFirstUpgradeButton, "guide-tips-upgrade-weapon");
        Assert.Equal(2, rifle.CurrentDamageLevel);
        Tap(Guide.BackButton);
        Assert.Same(Ui.MainPage, Ui.CurrentViewPage);
        Tap(Guide.MainMapButton, "guide-tips-begin-game");
        Tap(Cell(1), "guide-tips-choose-level");
        Tap(Guide.MapStartButton, "guide-tips-map-start");
        Tap(Guide.PrepareStartButton, "guide-tips-prepare-start");
        Assert.Equal("1-2-0", GameManager.CurrentPlayingLevelId);

        Won(22, 2);
        Tap(Guide.MainMissionButton, "guide-tips-daily-mission");
        // The two upgrades finished the daily upgrade mission, the first row now.
        uint cash = GameManager.PlayerCash;
        // The two upgrades finished the first mission row, whose reward adds 300 cash.
        Tap(Row<MissionItem>(Ui.MissionViewPage.MissionList, "mission0").ReceiveButton, "guide-tips-get-reward");
        Assert.Equal(cash + 300, GameManager.PlayerCash);
        Tap(Guide.BackButton);
        Tap(Guide.MainMapButton, "guide-tips-begin-game");
        Tap(Cell(2), "guide-tips-choose-level");
        Tap(Guide.MapStartButton, "guide-tips-map-start");
        Tap(Guide.PrepareSecondaryWeapon.gameObject, "guide-tips-prepare-sniper");
        // The secondary weapon's item opens the warehouse on its SecondaryWeapon tab, and the
        // upgrade then raises equipped gun 1.
        Assert.Equal(ItemTypes.SecondaryWeapon, Ui.WarehouseViewPage.Tab);
        Tap(Guide.WareFirstUpgradeButton, "guide-tips-upgrade-weapon");
        Assert.Equal(2, ItemsDataBase.Instance.GetEquipedGuns()[1].CurrentDamageLevel);
        Tap(Guide.BackButton);
        Assert.Same(Ui.PrepareViewPage, Ui.CurrentViewPage);
        Tap(Guide.PrepareStartButton, "guide-tips-prepare-start");

        Won(35, 3);
        var ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        Tap(Guide.MainLotteryButton, "guide-tips-goto-lottery");
        Tap(Guide.LotteryGoldOneButton, "guide-tips-lottery-goldone");
        Assert.True(ally.IsPurchased);
        Tap(Guide.LotteryRewardOKButton);
        Assert.False(Ui.LotteryRewardPage.gameObject.activeSelf);
        Tap(Guide.BackButton);
        Tap(Guide.MainMapButton, "guide-tips-begin-game");
        Tap(Cell(3), "guide-tips-choose-level");
        Tap(Guide.MapStartButton, "guide-tips-map-start");
        Tap(Guide.Ally2Button, "guide-tips-prepare-ally");
        Assert.Equal(ItemTypes.Ally, Ui.WarehouseViewPage.Tab);
        // Two taps on the next-item button come before the equip step.
        Tap(Guide.WareItemNext);
        Tap(Guide.WareItemNext);
        Tap(Guide.EquipAllyRightButton, "guide-tips-equip-ally2");
        Assert.Equal((int)AllySlot.Right, ally.IdxEquiped);
        Tap(Guide.WareFirstUpgradeButton, "guide-tips-upgrade-ally");
        Assert.Equal(2, ally.CurrentDamageLevel);
        Tap(Guide.BackButton);
        Tap(Guide.PrepareStartButton, "guide-tips-prepare-start");
        // After the last menu step the step is 49, and both guides hide while the level runs.
        Assert.Equal(49, GameManager.GuideStepNumber);
        Assert.False(Guide.GuideButton.gameObject.activeSelf);
        Assert.False(PopupGuide.gameObject.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);

        // The last level passes its step, and the next launch ends the tutorial.
        Won(50, 4);
        Assert.False(Guide.gameObject.activeSelf);
        // -2 is the step the other tests read as the tutorial being over.
        Assert.Equal(-2, GameManager.GuideStepNumber);
    }

    [Fact]
    public void ResumedLaunchGoesBackToTheStartOfItsSegmentAndPassesWhatIsDone()
    {
        // Each saved step resumes at the start of its segment: 3 gives 1, 12 gives 11, 24 gives
        // 25, and 0 gives -2 with the guide hidden.
        Assert.Equal(1, Resume(3));
        Assert.Equal(11, Resume(12));
        Assert.Equal(25, Resume(24));
        Assert.Equal(-2, Resume(0));
        Assert.False(Guide.gameObject.activeSelf);

        // Once level 1 is won, its steps resume at the sign-in.
        Win(1);
        // With level 1 starred, a saved 6 resumes at the sign-in's 8 instead of 1.
        Assert.Equal(8, Resume(6));

        // A step after the sniper's upgrade replays the map and passes the warehouse steps.
        Win(2);
        // After level 2, a saved 31 resumes at 25; replaying the map steps reaches 31 directly,
        // skipping the warehouse upgrade, so the sniper's damage level stays 1.
        Assert.Equal(25, Resume(31));
        Tap(Guide.MainMapButton, "guide-tips-begin-game");
        Tap(Cell(2), "guide-tips-choose-level");
        Tap(Guide.MapStartButton, "guide-tips-map-start");
        Assert.Equal(31, GameManager.GuideStepNumber);
        PointsAt(Guide.PrepareStartButton, "guide-tips-prepare-start");
        Assert.Equal(1, ItemsDataBase.Instance.GetEquipedGuns()[1].CurrentDamageLevel);

        // With Ally_02 already on the right, the equip and upgrade steps pass to the back button.
        Win(3);
        var ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        ally.IsPurchased = true;
        ItemsDataBase.Instance.Equip(ally, true, AllySlot.Right);
        // With Ally_02 bought and equipped on the right, a saved 43 resumes at 39.
        Assert.Equal(39, Resume(43));
        Tap(Guide.MainMapButton, "guide-tips-begin-game");
        Tap(Cell(3), "guide-tips-choose-level");
        Tap(Guide.MapStartButton, "guide-tips-map-start");
        Tap(Guide.Ally2Button, "guide-tips-prepare-ally");
        Tap(Guide.WareItemNext);
        Tap(Guide.WareItemNext);
        // The step is already 47 after the two next-item taps: the equip and ally-upgrade steps
        // pass, leaving the back button.
        Assert.Equal(47, GameManager.GuideStepNumber);
        Tap(Guide.BackButton);
        PointsAt(Guide.PrepareStartButton, "guide-tips-prepare-start");
        Assert.Same(Ui.PrepareViewPage, Ui.CurrentViewPage);
        Assert.Empty(FrameDriver.Exceptions);
    }
}
