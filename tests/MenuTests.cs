/*
 * Builds the menu scene object by object and checks its start-up page, page transitions and back
 * stack, main-page buttons and badges, top-bar counters, sale-pack offer and prepare page.
 * MenuTest makes the popup, dropdown, settings, mission controller and a UIManager whose top bar,
 * item popup and pages are wired by hand. The main, warehouse, prepare, first-purchase and
 * fragment pages get full widget trees, and every other page field gets a bare hidden page.
 * MenuScene passes an entry value through GlobalSettingManager, runs one frame and records whether
 * a quit was requested. MenuTests then drives handlers directly and steps frames with Settle
 * before asserting.
 */
using System;
using System.Linq;
using belranex.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene ("UI"): the manager, its pages and the top bar, built as the scene holds them.
/// </summary>
public abstract class MenuTest : EngineTest
{
    /// <summary>
    /// These fields are set by MenuScene. QuitAsked is the frame driver's quit flag captured just
    /// after the first frame.
    /// </summary>
    protected UIManager Ui;
    protected UIPopup Popup;
    protected bool QuitAsked;
    protected UIDropDown DropDown;

    /// <summary>Builds the scene and runs its first frame; entry is what the last scene left in uiEntry.</summary>
    protected void MenuScene(int entry = -1)
    {
        Popup = PopupScene();
        // The dropdown gets a notice object and a message label.
        DropDown = SceneObject<UIDropDown>("DropDown", d =>
        {
            d.Notice = Go(d, "Notice");
            d.MessageLabel = Label(d, "Message");
        });
        // Model prefabs are registered before the manager exists, so pages find them at their
        // paths once they load models.
        ModelPrefabs();
        // A value of -1 opens the main page. The tests use 1 for the map, 2 for prepare, 4 for PVP
        // and 5 for the Jidi page, and Warehouse passes 3. After start-up the value reads -1
        // again.
        SceneObject<GlobalSettingManager>("GlobalSettingManager", g => g.uiEntry = entry);
        SceneObject<MissionController>("MissionController");
        Ui = SceneObject<UIManager>("UIManager", m =>
        {
            // Plain objects stand in for the mask and waiting overlays. The first test checks that
            // the audio clip becomes the background music.
            m.MaskClick = new GameObject("MaskClick");
            m.Waiting = new GameObject("Waiting");
            m.UIBGAudioClip = new AudioClip();
            m.itemPopup = Child<ItemPopup>(m, "ItemPopup");
            m.itemPopup.ItemNameLabel = Label(m.itemPopup, "Name");
            m.itemPopup.ItemDescLabel = Label(m.itemPopup, "Desc");
            m.itemPopup.Indicator = Go(m.itemPopup, "Indicator");
            // The pages wired here keep their hand-made widgets, because the reflection loop below
            // fills only the fields that are still null.
            m.TopBarItem = TopBar(m);
            m.MainPage = Page<MainPage>("MainPage", MainPageWidgets);
            m.WarehouseViewPage = Page<WarehouseViewPage>("WarehouseViewPage", WarehouseWidgets);
            m.PrepareViewPage = Page<PrepareViewPage>("PrepareViewPage", PrepareWidgets);
            m.FirstIAPViewPage = Page<FirstIAPPopup>("FirstIAPViewPage", f =>
            {
                f.buttonLabel = Label(f, "Label");
                f.clickButton = Child<UIButton>(f, "Button");
            });
            m.FragmentViewPage = Page<FragmentViewPage>("FragmentViewPage", f =>
            {
                f.ModelSprite = Child<UISprite>(f, "Model");
                f.NameLabel = Label(f, "Name");
                f.AdvancedStars = new UISprite[0];
                f.CountLabel = Label(f, "Count");
                f.FragmentsProgress = Child<UIProgressBar>(f, "Progress");
                f.DetailCompos = new[] { Child<AdvanceDetailInfo>(f, "Detail") };
                f.DetailCompos[0].TitleLbl = Label(f.DetailCompos[0], "Title");
                f.DetailCompos[0].ValueLbl = Label(f.DetailCompos[0], "Value");
                f.DetailCompos[0].UpgradeValueLbl = Label(f.DetailCompos[0], "Next");
                f.MapLevelList = Child<UIGrid>(f, "Levels");
                f.ScrollView = Child<UIScrollView>(f, "Scroll");
            });
            // The other pages: their objects alone, whose widgets their own areas build.
            foreach (var field in typeof(UIManager).GetFields().Where(f => typeof(BaseViewPage).IsAssignableFrom(f.FieldType) && f.Name != "CurrentViewPage"))
                if (field.GetValue(m) == null) field.SetValue(m, Page(field.FieldType, field.Name));
            ((MissionViewPage)m.MissionViewPage).MissionItemPrefab = Prefab<MissionItem>("MissionItem", i => i.RewardItems = Parts<MissionRewardItem>(i, "Reward", 4));
        });
        // The first frame runs the components' Start, including UIManager.Start, which picks the
        // first page.
        FrameDriver.Step();
        // The signature check asked to quit in UIManager.Start; the tests begin behind it.
        QuitAsked = FrameDriver.QuitRequested;
    }

    // The model prefabs under Resources: a gun shows its first child, an ally's warehouse model is an agent.
    static void ModelPrefabs()
    {
        // Each primary and secondary gun prefab gets a "Mesh" child and is registered at the gun's
        // PrefabPath.
        foreach (var type in new[] { ItemTypes.PrimaryWeapon, ItemTypes.SecondaryWeapon })
            foreach (var gun in ItemsDataBase.Instance.GetAllGunsByType(type))
            {
                var prefab = FrameDriver.CreatePrefab(gun.PName);
                new GameObject("Mesh").transform.SetParent(prefab.transform, false);
                FrameDriver.AddResource(gun.Setting.PrefabPath, prefab);
            }
        foreach (var ally in ItemsDataBase.Instance.GetAllAllyData())
        {
            // Ally models use "_UI" on both the prefab name and the resource path. The prepare
            // test finds the AllyComponent of the equipped ally under its first ally target.
            var prefab = FrameDriver.CreatePrefab(ally.PName + "_UI");
            prefab.AddComponent<AllyComponent>();
            prefab.AddComponent<AgentAlly>();
            FrameDriver.AddResource(ally.PrefabPath + "_UI", prefab);
        }
    }

    /// <summary>
    /// Unlike RewardMenuTest.Page, Widgets runs here before the caller's setup, and T only needs to
    /// be a Component.
    /// </summary>
    protected static T Page<T>(string name, Action<T> setup = null) where T : Component
    {
        var page = (T)Page(typeof(T), name);
        if (setup != null) setup(page);
        return page;
    }

    // Pages are saved inactive: they wake when first shown.
    static Component Page(Type type, string name)
    {
        var go = new GameObject(name);
        // The object is deactivated before the page and panel are added. Unity does not call Awake
        // on an inactive object, so the page first wakes when shown.
        go.SetActive(false);
        go.AddComponent<UIPanel>();
        return Widgets(go.AddComponent(type));
    }

    /// <summary>
    /// The child is created as a Transform, and only its GameObject is kept.
    /// </summary>
    protected static GameObject Go(Component parent, string name)
    {
        return Child<Transform>(parent, name).gameObject;
    }

    protected static UILabel Label(Component parent, string name)
    {
        return Child<UILabel>(parent, name);
    }

    static ShopBarItem TopBar(Component scene)
    {
        // Cash, diamond, stamina and experience are kept as GameObjects. The tests read their
        // UILabel or UIProgressBar through GetComponent.
        var bar = Child<ShopBarItem>(scene, "TopBar");
        bar.cashChangeAudio = new AudioClip();
        bar.Cash = Label(bar, "Cash").gameObject;
        bar.Diamond = Label(bar, "Diamond").gameObject;
        bar.Stamina = Label(bar, "Stamina").gameObject;
        bar.Exp = Child<UIProgressBar>(bar, "Exp").gameObject;
        bar.ExpLabel = Label(bar, "ExpLabel").gameObject;
        bar.GiftbagButton = Go(bar, "Giftbag");
        bar.GiftTimeLabel = Label(bar, "GiftTime");
        bar.ActionProgress = Child<UIProgressBar>(bar, "StaminaBar").gameObject;
        bar.LevelLabel = Label(bar, "Level");
        bar.StaminaLabel = Label(bar, "StaminaLabel");
        bar.MaxStaminaLabel = Label(bar, "MaxStamina");
        bar.MainItem = Go(bar, "MainItem");
        bar.OtherItem = Go(bar, "OtherItem");
        return bar;
    }

    static void MainPageWidgets(MainPage p)
    {
        var panel = Child<UIDOTweenPosition>(p, "Panel");
        // The panel starts at its From position, 640 units below the centre. The slide test sees
        // it away from zero after 3 frames and at zero after Settle.
        panel.transform.localPosition = panel.From = new Vector3(0f, -640f, 0f);
        p.RankGroup = Go(p, "RankGroup");
        p.RankContent = Go(p, "RankContent");
        p.RankingGrid = Child<UIGrid>(p, "Ranking");
        p.FirstBtn = Go(p, "First");
        p.SecondBtn = Go(p, "Second");
        p.ThirdBtn = Go(p, "Third");
        // The third button's "LabelLeft" label is the one the main-page test reads for the dungeon
        // title.
        Label(p.ThirdBtn.transform, "LabelLeft");
        p.FourthBtn = Go(p, "Fourth");
        p.FirstPayReddot = Go(p, "FirstPayReddot");
        p.FirstPayPS = Go(p, "FirstPayPS");
        p.MissionReddot = Go(p, "MissionReddot");
        p.MissionReddotLabel = Label(p, "MissionReddotLabel");
        p.WarehouseReddot = Go(p, "WarehouseReddot");
        p.WarehouseReddotLabel = Label(p, "WarehouseReddotLabel");
        p.LotteryReddot = Go(p, "LotteryReddot");
        p.LotteryReddotLabel = Label(p, "LotteryReddotLabel");
        p.SevenDayReddot = Go(p, "SevenDayReddot");
        p.DailyReddot = Go(p, "DailyReddot");
        p.CupLabel = Label(p, "Cup");
        p.AddDayButton = Go(p, "AddDay");
    }

    static void PrepareWidgets(PrepareViewPage p)
    {
        // There is one weapon row per gun type, with its Type set, in the order primary then
        // secondary.
        p.WeaponItems = new[] { ItemTypes.PrimaryWeapon, ItemTypes.SecondaryWeapon }.Select(type =>
        {
            var item = Child<PrepareWeaponItem>(p, type.ToString());
            item.Type = type;
            item.NameLabel = Label(item, "Name");
            item.Icon = Child<UISprite>(item, "Icon");
            return item;
        }).ToArray();
        var allies = p.AllyItem = Child<AllyItem>(p, "Allies");
        allies.PlayerLevel = Label(allies, "Level");
        allies.PlayerName = Label(allies, "Name");
        // Models are placed under these targets: armor under Target0 and the first ally under
        // Target1. Empty1 and Empty2 are the placeholders the page hides when a slot is filled.
        allies.Target0 = Go(allies, "Target0").transform;
        allies.Target1 = Go(allies, "Target1").transform;
        allies.Target2 = Go(allies, "Target2").transform;
        allies.Ally1 = Go(allies, "Empty1");
        allies.Ally2 = Go(allies, "Empty2");
        allies.AllyInfoItem1 = AllyCard(allies, "Card1");
        allies.AllyInfoItem2 = AllyCard(allies, "Card2");
        p.PrepareItem = Child<PrepareItem>(p, "Items");
        // Three item rows, Item0 to Item2, show the first three catalogue items with their stock.
        p.PrepareItem.Items = Enumerable.Range(0, 3).Select(i =>
        {
            var item = Child<PrepareInfoItem>(p.PrepareItem, "Item" + i);
            item.NameLabel = Label(item, "Name");
            item.NumberLabel = Label(item, "Number");
            item.ItemIcon = Child<UISprite>(item, "Icon");
            return item;
        }).ToArray();
    }

    static AllyInfoItem AllyCard(Component parent, string name)
    {
        var card = Child<AllyInfoItem>(parent, name);
        card.AllyName = Label(card, "Name");
        card.AllyHuoli = Label(card, "Power");
        card.AllyIcon = Child<UISprite>(card, "Icon");
        return card;
    }

    static void WarehouseWidgets(WarehouseViewPage w)
    {
        // Enum.GetNames lists the names by their values, and the first five become toggles. They
        // share group 1, so only one can be on, and each change calls OnToggle.
        w.uiToggles = Enum.GetNames(typeof(ItemTypes)).Take(5).Select(name =>
        {
            var toggle = Child<UIToggle>(w, name);
            toggle.group = 1;
            EventDelegate.Add(toggle.onChange, w.OnToggle);
            return toggle;
        }).ToArray();
        w.PrimaryReddot = Go(w, "PrimaryReddot");
        w.PrimaryReddotLabel = Label(w, "PrimaryReddotLabel");
        w.SecondaryReddot = Go(w, "SecondaryReddot");
        w.SecondaryReddotLabel = Label(w, "SecondaryReddotLabel");
        w.AllyReddot = Go(w, "AllyReddot");
        w.AllyReddotLabel = Label(w, "AllyReddotLabel");
        w.ArmorReddot = Go(w, "ArmorReddot");
        w.ArmorReddotLabel = Label(w, "ArmorReddotLabel");

        // The model view: the state machine wakes before the widgets it fills, so its first state waits for a tab.
        var states = Child<ModelStateManager>(w, "Models");
        // UIModelState sits on the state manager's own object. The manager's Model and the state's
        // modelController are the same ModelController, which the swipe also drives.
        var u = states.UIModel = states.gameObject.AddComponent<UIModelState>();
        states.Model = u.modelController = Child<ModelController>(u, "Model");
        u.modelController.gameObject.AddComponent<ModelUISwipe>().Model = u.modelController;
        var slider = u.modelsSlider = Child<ModelsSlider>(u, "Slider");
        slider.Slider = Child<UIScrollView>(slider, "Scroll");
        slider.Grid = Child<UIGrid>(slider.Slider, "Grid");
        slider.Grid.gameObject.AddComponent<UICenterOnChild>();
        slider.Sprite = Child<UISprite>(slider, "Item");
        // The slider's item sprite carries a SliderItem with its own badge.
        var badge = slider.Sprite.gameObject.AddComponent<SliderItem>();
        badge.Reddot = Go(badge, "Reddot");
        badge.ReddotLabel = Label(badge, "ReddotLabel");
        u.arrowLeft = Child<UISprite>(u, "Left");
        u.arrowRight = Child<UISprite>(u, "Right");
        u.lblName = Label(u, "Name");
        u.Stars = Child<UISprite>(u, "Stars").gameObject;
        // The unlock-level, evaluation and ammo labels each sit inside a sprite box.
        u.lblUnlockLevel = Label(Child<UISprite>(u, "Lock"), "UnlockLevel");
        u.markEuipped = Child<UISprite>(u, "Equipped").gameObject;
        u.cashPrice = Label(u, "Price");
        u.UpgradeTitle = Label(u, "UpgradeTitle");
        u.Evaluation = Label(Child<UISprite>(u, "EvaluationBox"), "Evaluation");
        u.Ammo = Label(Child<UISprite>(u, "AmmoBox"), "Ammo");
        u.FragmentsProgress = Child<UIProgressBar>(u, "Fragments");
        Go(u.FragmentsProgress, "Button");
        u.FragmentsLbl = Label(u, "FragmentsLabel");
        u.AdvancedBtnLbl = Label(u, "Advance");
        // The advance label is localised with the "wh-btn-advance" key.
        u.AdvancedBtnLbl.gameObject.AddComponent<UILocalize>().key = "wh-btn-advance";
        u.UpgradeUIDoTween = Child<UIDOTweenPosition>(u, "UpgradePanel");
        u.AdvancedStars = Enumerable.Range(0, 5).Select(i => Child<UISprite>(u, "Star" + i)).ToArray();
        // There are four compos: the third has five detail rows and the others one each, and the
        // last is the special type.
        u.Compos = new[]
        {
            Compo<CompoController>(u, "FirstCompo", 1), Compo<CompoController>(u, "SecondCompo", 1),
            Compo<CompoController>(u, "ThirdCompo", 5), Compo<SpecialCompoController>(u, "SpecialCompo", 1)
        };
        // The button transforms are kept in the order Buy, Equip, Unequip, EquipSlots.
        u.Buttons = new[] { "Buy", "Equip", "Unequip", "EquipSlots" }.Select(name => Go(u, name).transform).ToArray();
        u.FragmentReddot = Go(u, "FragmentReddot");
        u.FragmentReddotLabel = Label(u, "FragmentReddotLabel");
    }

    static CompoController Compo<T>(Component parent, string name, int details) where T : CompoController
    {
        // The compo is made as the given subtype and returned as its base type. It always gets
        // five tabs and as many detail rows as the count passed.
        var compo = Child<T>(parent, name);
        compo.Transform = Enumerable.Range(0, 5).Select(i => Go(compo, "Tab" + i).transform).ToList();
        compo.CompoDetail = Enumerable.Range(0, details).Select(i =>
        {
            var d = Child<CompoDetailInfo>(compo, "Detail" + i);
            d.LevelLbl = Label(d, "Level");
            d.ValueLbl = Label(d, "Value");
            d.UpgradeValueLbl = Label(d, "Next");
            d.UpgradePriceLbl = Label(d, "Price");
            d.DescriptionLbl = Label(d, "Desc");
            d.UpgradeBtn = Child<UISprite>(d, "Upgrade");
            d.Effect = Go(d, "Effect");
            d.Reddot = Go(d, "Reddot");
            d.ReddotLabel = Label(d, "ReddotLabel");
            return d;
        }).ToArray();
        return compo;
    }

    /// <summary>Steps until the page transitions are over.</summary>
    protected static void Settle()
    {
        // Forty-five frames are long enough for the slide-in of the main panel, which is still
        // moving after 3 frames.
        FrameDriver.Step(45);
    }

    /// <summary>Opens the warehouse as the menu does when a level asks for it, on the tab.</summary>
    protected void Warehouse(ItemTypes tab)
    {
        MenuScene(3);
        // The tab is set after the scene has started on the warehouse entry.
        Ui.WarehouseViewPage.SetToggle(tab);
        Settle();
    }
}

public class MenuTests : MenuTest
{
    [Fact]
    public void UIManagerStartChecksTheSignatureAsksToQuitAndStillOpensTheMenu()
    {
        // Signature verification fails in the test run. Even so, the manager asks to quit and
        // still opens the main page, hides the other pages, mask and item popup, resets the entry
        // to -1 and plays its clip as the background music.
        Assert.False(GameManager.VerifySignature());
        MenuScene();

        Assert.True(QuitAsked);
        Assert.Same(Ui.MainPage, Ui.CurrentViewPage);
        Assert.True(Ui.MainPage.gameObject.activeSelf);
        Assert.False(Ui.WarehouseViewPage.gameObject.activeSelf);
        Assert.False(Ui.itemPopup.gameObject.activeSelf);
        Assert.False(Ui.MaskClick.activeSelf);
        Assert.Equal(-1, GlobalSettingManager.Instance.uiEntry);
        Assert.Same(Ui.UIBGAudioClip, AudioController.Instance.BGM);
    }

    [Fact]
    public void PagesSlideInStackUpAndGoBackToTheMainPage()
    {
        // The effects camera lists a UIRoot as its effect. The CameraEffectsCall with depth 3 has
        // the same name as the mission page's object, and the camera takes that depth when the
        // mission page opens.
        var camera = SceneObject<Camera>("EffectsCamera", c => c.gameObject.AddComponent<CameraEffects>().effects = new MonoBehaviour[] { c.gameObject.AddComponent<UIRoot>() });
        SceneObject<CameraEffectsCall>("MissionViewPage", c => c.depth = 3f);
        MenuScene();
        var main = Ui.MainPage;
        var panel = main.GetComponentInChildren<UIDOTweenPosition>().transform;

        // The main page cannot be left until its panel has slid in.
        Assert.False(main.CanTransPage);
        FrameDriver.Step(3);
        Assert.NotEqual(Vector3.zero, panel.localPosition);
        Settle();
        Assert.Equal(Vector3.zero, panel.localPosition);
        Assert.True(main.CanTransPage);
        Assert.False(camera.enabled);

        // During a transition the click mask blocks input.
        Ui.TranslatePage(main, Ui.MissionViewPage);
        Assert.True(Ui.MaskClick.activeSelf);
        // A page leaves only once it is fully shown.
        Ui.TranslatePage(Ui.MissionViewPage, Ui.PVPViewPage);
        Assert.Same(Ui.MissionViewPage, Ui.CurrentViewPage);
        Settle();
        Assert.False(Ui.MaskClick.activeSelf);
        Assert.False(main.gameObject.activeSelf);
        Assert.Equal(3f, camera.depth);
        Assert.True(camera.enabled);

        // Moving on to the PVP page switches the effects camera off.
        Ui.TranslatePage(Ui.MissionViewPage, Ui.PVPViewPage);
        Settle();
        Assert.False(camera.enabled);
        Ui.BackPage();
        Settle();
        Assert.Same(Ui.MissionViewPage, Ui.CurrentViewPage);
        Assert.False(Ui.PVPViewPage.gameObject.activeSelf);
        Ui.BackPage();
        Settle();
        Assert.Same(main, Ui.CurrentViewPage);
        Assert.True(main.gameObject.activeSelf);
        Assert.False(Ui.MissionViewPage.gameObject.activeSelf);
        // When only the main page is left, BackPage keeps it current.
        Ui.BackPage();
        Settle();
        Assert.Same(main, Ui.CurrentViewPage);

        var setting = Ui.SettingViewPage;
        // The settings page uses the scale tween, so it is fully shown once its scale reaches one.
        setting.tweenType = Assets._Assets_.Scripts.UI.TweenUI.UITweenTypeDefine.Scale;
        Ui.TopBarItem.OnBtnSettingClick();
        Settle();
        Assert.Equal(Vector3.one, setting.transform.localScale);
        Assert.True(setting.CanTransPage);
        // Closing a popup page hides it without changing the current page.
        Ui.ClosePopPage(setting);
        Settle();
        Assert.False(setting.gameObject.activeSelf);
        Assert.Same(main, Ui.CurrentViewPage);

        Ui.showItemView(main.transform, "item_revive", "item-desc-item_revive");
        Assert.True(Ui.itemPopup.gameObject.activeSelf);
        Assert.Equal("item-desc-item_revive", Ui.itemPopup.ItemDescLabel.text);
        Ui.hideItemView();
        Assert.False(Ui.itemPopup.gameObject.activeSelf);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void FirstPageFollowsTheEntryTheLastSceneLeft()
    {
        // Entry 1 opens the map.
        MenuScene(1);
        Assert.Same(Ui.MapViewPage, Ui.CurrentViewPage);
        Assert.True(Ui.MapViewPage.gameObject.activeSelf);

        Relaunch();
        // Entry 2 opens the prepare page with the map beneath it, so BackPage returns to the map.
        MenuScene(2);
        Settle();
        Assert.Same(Ui.PrepareViewPage, Ui.CurrentViewPage);
        Ui.BackPage();
        Assert.Same(Ui.MapViewPage, Ui.CurrentViewPage);

        Relaunch();
        MenuScene(4);
        Assert.Same(Ui.PVPViewPage, Ui.CurrentViewPage);
        Relaunch();
        MenuScene(5);
        Assert.Same(Ui.JidiViewPage, Ui.CurrentViewPage);
        // The entry is consumed at start-up and reads -1 again.
        Assert.Equal(-1, GlobalSettingManager.Instance.uiEntry);
    }

    [Fact]
    public void MainPageButtonsOpenTheirPagesInTheirModesAndShowTheRedDots()
    {
        // Ten fragments on gun 01 give the warehouse badge a count of 1, and the first-pay tag
        // shows the first-pay dot. Network time has to be known before the daily and seven-day
        // dots are checked.
        ItemsDataBase.Instance.GetGunByID("01").CurrentFragments = 10;
        GameManager.FirstPayTag = 1;
        NetworkTime.Run(null);
        Assert.True(FrameDriver.StepUntil(() => NetworkTime.UtcNow != null, 300));
        MenuScene();
        var main = Ui.MainPage;
        FrameDriver.Step(60);

        Assert.False(main.SecondBtn.activeSelf);
        Assert.Equal("main-lbl-dungeon", main.ThirdBtn.GetComponentInChildren<UILabel>().text);
        Assert.True(main.WarehouseReddot.activeSelf);
        Assert.Equal("1", main.WarehouseReddotLabel.text);
        Assert.False(main.MissionReddot.activeSelf);
        Assert.Equal("2", main.LotteryReddotLabel.text);
        Assert.True(main.FirstPayReddot.activeSelf);
        Assert.True(main.DailyReddot.activeSelf);
        Assert.True(main.SevenDayReddot.activeSelf);
        Assert.Equal("+" + GameManager.GetCupDamage() + "%", main.CupLabel.text);
        // The ranking grid holds 20 rows. Clicking the ranking toggle twice opens and closes the
        // content.
        Assert.Equal(20, main.RankingGrid.transform.childCount);
        main.OnShowRankingClick();
        Assert.True(main.RankContent.activeSelf);
        main.OnShowRankingClick();
        Assert.False(main.RankContent.activeSelf);
        Assert.Equal(Vector3.zero, main.RankGroup.transform.position);

        // A current level is set beforehand so that the test can see the first button clear it.
        GameManager.CurrentPlayingLevel = new GameDataEditor.GDEMapLevelData("MapLevel_1_1_2") { Type = 2 };
        // Each button must make its page current and visible and hide the main page. BackPage then
        // returns, so the next button starts from the main page.
        Action<Action, BaseViewPage> open = (click, page) =>
        {
            click();
            Settle();
            Assert.Same(page, Ui.CurrentViewPage);
            Assert.True(page.gameObject.activeSelf);
            Assert.False(main.gameObject.activeSelf);
            Ui.BackPage();
            Settle();
        };
        open(main.OnFirstBtnClick, Ui.MapViewPage);
        Assert.Equal(GameManager.GameMode.Normal, GameManager.LevelMode);
        Assert.Null(GameManager.CurrentPlayingLevel);
        // The second button opens PVP in multiplayer mode, and the third and fourth open the map
        // in dungeon and endless mode.
        open(main.OnSecondBtnClick, Ui.PVPViewPage);
        Assert.Equal(GameManager.GameMode.MultiPlay, GameManager.LevelMode);
        open(main.OnThirdBtnClick, Ui.MapViewPage);
        Assert.Equal(GameManager.GameMode.Dungeon, GameManager.LevelMode);
        open(main.OnFourthBtnClick, Ui.MapViewPage);
        Assert.Equal(GameManager.GameMode.Endless, GameManager.LevelMode);
        open(main.OnBtnMissionClick, Ui.MissionViewPage);
        open(main.OnLotteryClick, Ui.LotteryViewPage);
        open(main.OnCupButtonClick, Ui.CupViewPage);

        // The weapon button opens the warehouse on the primary weapon tab, and the page's own back
        // button returns to the main page.
        main.OnWeaponClick();
        Settle();
        Assert.Same(Ui.WarehouseViewPage, Ui.CurrentViewPage);
        Assert.Equal(ItemTypes.PrimaryWeapon, Ui.WarehouseViewPage.Tab);
        Ui.WarehouseViewPage.OnBtnBackClick();
        Settle();
        Assert.Same(main, Ui.CurrentViewPage);

        DailyRewardsScene();
        main.OnDailyRewardClick();
        Settle();
        Assert.True(Ui.dailyPopPage.gameObject.activeSelf);
        // One grid child is pooled per daily reward entry.
        Assert.Equal(ItemsDataBase.Instance.DailyRewardInfo.Count, Ui.dailyPopPage.dailyRewardGrid.transform.childCount);
        Ui.dailyPopPage.OnCloseBtnClick();

        main.OnFirstIapClick();
        Settle();
        Assert.True(Ui.FirstIAPViewPage.gameObject.activeSelf);
        Assert.Equal("lb-daily-receive", Ui.FirstIAPViewPage.buttonLabel.text);
        // The first-purchase popup opens over the main page, which stays current.
        Assert.Same(main, Ui.CurrentViewPage);
    }

    // The daily rewards' list and the pool of its days.
    void DailyRewardsScene()
    {
        // The day prefab carries every widget the daily item sets, and a pool for it is added
        // after the scene was built.
        var prefab = FrameDriver.CreatePrefab("DayRewardItem");
        var day = prefab.AddComponent<DailyRewardItem>();
        day.Icon = Child<UISprite>(day, "Icon");
        day.amountLabel = Label(day, "Amount");
        day.bg = Child<UISprite>(day, "Bg");
        day.clickButton = Child<UIButton>(day, "Button");
        day.doubleGroup = Go(day, "Double");
        day.DailyReddot = Go(day, "Reddot");
        day.receiveTag = Go(day, "Received");
        day.selectTag = Go(day, "Selected");
        SceneObject<UIPrefabPoolManager>("Pools", pools => pools.PrefabPoolCollection =
            new System.Collections.Generic.List<UIPrefabPool> { new UIPrefabPool { Prefab = prefab.AddComponent<UIPoolObject>() } });
        // The daily page already exists from the reflection fill, and only its grid and scroll
        // view are added here.
        Ui.dailyPopPage.dailyRewardGrid = Child<UIGrid>(Ui.dailyPopPage, "Grid");
        Ui.dailyPopPage.scrollView = Child<UIScrollView>(Ui.dailyPopPage, "Scroll");
    }

    [Fact]
    public void TopBarCountsTheCurrenciesStaminaAndExperience()
    {
        MenuScene();
        var bar = Ui.TopBarItem;
        // Cash is shown with group separators, so 1000 reads "1,000".
        Assert.Equal("1,000", bar.Cash.GetComponent<UILabel>().text);
        Assert.Equal("/" + ActionManager.CurrentMaxStamina, bar.MaxStaminaLabel.text);

        GameManager.PlusOrMinusPlayerCash(500);
        FrameDriver.Step();
        // The cash sound plays one frame after the change, and the label then counts up until it
        // reads "1,500".
        Assert.Same(bar.cashChangeAudio, AudioController.Instance.LastEffect);
        FrameDriver.Step(310);
        Assert.Equal("1,500", bar.Cash.GetComponent<UILabel>().text);

        ActionManager.Instance.UseStamina(5);
        FrameDriver.Step(40);
        Assert.Equal((ActionManager.CurrentMaxStamina - 5).ToString("N0"), bar.Stamina.GetComponent<UILabel>().text);
        // After using 5 stamina, the bar equals (max − 5) / max to three decimals.
        Assert.Equal((ActionManager.CurrentMaxStamina - 5f) / ActionManager.CurrentMaxStamina, bar.ActionProgress.GetComponent<UIProgressBar>().value, 3);

        GameManager.PlusPlayerExp(150, null);
        FrameDriver.Step(100);
        Assert.Equal("50/150", bar.ExpLabel.GetComponent<UILabel>().text);
        // After 150 experience the label reads "50/150", and the bar agrees at one third.
        Assert.Equal(1f / 3f, bar.Exp.GetComponent<UIProgressBar>().value, 3);
    }

    [Fact]
    public void SalePackOfferFollowsThePlayerLevelForFortyEightHoursUntilBought()
    {
        MenuScene();
        var bar = Ui.TopBarItem;
        Assert.False(bar.GiftbagButton.activeSelf);

        // Gaining CalculateExp(3) sets gift type 1 and shows the offer, whose label counts down
        // from 48 hours in "(HH:MM)" form.
        GameManager.PlusPlayerExp((int)GameManager.CalculateExp(3), null);
        Assert.Equal(1, GameManager.GiftType);
        Assert.True(bar.GiftbagButton.activeSelf);
        FrameDriver.Step(60);
        Assert.Matches(@"^\(4[78]:\d\d\)$", bar.GiftTimeLabel.text);

        // Buying the "zhuqiang06" gun ends the offer and clears GiftTime to 0.
        ItemsDataBase.Instance.GetGunByPName("zhuqiang06").IsPurchased = true;
        FrameDriver.Step(60);
        Assert.False(bar.GiftbagButton.activeSelf);
        Assert.Equal(0L, GameManager.GiftTime);

        GameManager.PlusPlayerExp((int)(GameManager.CalculateExp(15) - GameManager.PlayerExp), null);
        Assert.Equal(3, GameManager.GiftType);
        Assert.True(bar.GiftbagButton.activeSelf);

        // GiftTime is set 49 hours back, past the 48-hour window.
        GameManager.GiftTime = DateTime.UtcNow.AddHours(-49).Ticks;
        // A top bar once destroyed no longer hears level-ups.
        UnityEngine.Object.Destroy(bar.gameObject);
        FrameDriver.Step();
        GameManager.PlusPlayerExp((int)GameManager.CalculateExp(16), null);
        Assert.True(bar.GiftbagButton.activeSelf);
        // After relaunch, the new top bar reads gift type 4 and hides the offer.
        Relaunch();
        MenuScene();
        Assert.Equal(4, GameManager.GiftType);
        Assert.False(Ui.TopBarItem.GiftbagButton.activeSelf);
    }

    [Fact]
    public void PreparePageShowsTheEquippedGearAndOpensItInTheWarehouse()
    {
        // Entry 2 opens the prepare page directly.
        MenuScene(2);
        var page = Ui.PrepareViewPage;
        var allies = page.AllyItem;

        Assert.Equal(new[] { "zhuqiang01", "fuqiang01" }, page.WeaponItems.Select(w => w.NameLabel.text));
        Assert.Equal("Lv.1", allies.PlayerLevel.text);
        Assert.Equal("Armor01", allies.Target0.GetChild(0).name);
        var ally = ItemsDataBase.Instance.GetEquipedAllies()[0];
        Assert.Same(ally, allies.Target1.GetComponentInChildren<AllyComponent>().AllyModel);
        Assert.Equal(ally.LocalizedName, allies.AllyInfoItem1.AllyName.text);
        // One ally is equipped, so the first placeholder is hidden, the second shows, and the
        // second card is hidden.
        Assert.False(allies.Ally1.activeSelf);
        Assert.True(allies.Ally2.activeSelf);
        Assert.False(allies.AllyInfoItem2.gameObject.activeSelf);
        var items = ItemsDataBase.Instance.GetAllItems();
        Assert.Equal(items.Take(3).Select(i => i.PName), page.PrepareItem.Items.Select(i => i.NameLabel.text));
        Assert.Equal(items[0].ItemsStock.ToString(), page.PrepareItem.Items[0].NumberLabel.text);

        Settle();
        // The ally card opens the warehouse on the ally tab with that ally's name shown.
        allies.OnLeftItemClick();
        Settle();
        Assert.Same(Ui.WarehouseViewPage, Ui.CurrentViewPage);
        Assert.Equal(ItemTypes.Ally, Ui.WarehouseViewPage.Tab);
        Assert.Equal(ally.LocalizedName, UIModelState.Instance.lblName.text);

        Ui.WarehouseViewPage.OnBtnBackClick();
        Settle();
        Assert.Same(page, Ui.CurrentViewPage);
        // Back on the prepare page, Target1 still holds only one model.
        Assert.Single(allies.Target1.Cast<Transform>());
        Assert.Empty(FrameDriver.Exceptions);
    }
}
