/*
 * Drives the menu scene's map, sweep, fragment and cup pages frame by frame and checks what they
 * show and what they change in game state. RewardMenuTest builds the popup, settings, mission
 * state and a disabled UIManager with its top bar, and gives helpers for hidden pages, pools of
 * spawned items, catalogue levels and list children. MapTests adds the map, prepare and sweep
 * pages on top of that scene. Each test builds its scene, opens a page through Open so the page is
 * ready to leave, then calls button handlers directly and steps frames before asserting. Counters
 * such as stamina, cash and experience are read before the actions so that the asserts check
 * differences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using belranex.Actions;
using belranex.UI;
using GameDataEditor;
using UnityEngine;
using Xunit;

/// <summary>
/// What the menu scene holds for the map and reward pages: the UIManager, the pages, their widgets
/// and the pooled items they spawn.
/// </summary>
public abstract class RewardMenuTest : EngineTest
{
    /// <summary>
    /// Both fields are set by MenuScene, and Open reads UI, so MenuScene has to run before any page
    /// is opened.
    /// </summary>
    protected UIPopup Popup;
    protected UIManager UI;

    /// <summary>The menu scene: the popup view, the settings, the mission state and the UIManager with its top bar.</summary>
    protected UIManager MenuScene()
    {
        // The popup built here is the one whose MessageLabel the tests read for refusal messages.
        Popup = PopupScene();
        new GameObject("GlobalSettingManager").AddComponent<GlobalSettingManager>();
        // The mission state starts with an empty stats list.
        SceneObject<MissionManager>("MissionManager", m => m.Stats = new List<Mission>());
        new GameObject("MissionController").AddComponent<MissionController>();
        UI = SceneObject<UIManager>("UI Root", ui =>
        {
            // Its Start quits the game without the release signature; the tests begin behind it.
            ui.enabled = false;
            // The manager's own widgets are made before its top bar is attached as a child.
            Widgets(ui);
            ui.TopBarItem = Widgets(Child<ShopBarItem>(ui, "TopBar"));
            // A disabled component gets neither Start nor Update from Unity, so the top bar runs
            // none of its own frame logic here.
            ui.TopBarItem.enabled = false;
        });
        // The warehouse page is made hidden like every page; the fragment test opens it as the
        // page under the fragment popup.
        UI.WarehouseViewPage = Page<WarehouseViewPage>("WarehouseViewPage");
        // The menu's badges, which load the catalogues.
        var badges = ReddotManager.Instance;
        // The manager stays disabled, so its private page stack is given an empty stack through
        // reflection before any page opens. If the field name did not match, GetField would return
        // null and SetValue would throw.
        typeof(UIManager).GetField("_pageStack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UI, new Stack<BaseViewPage>());
        // One frame lets the components created above run their Start before the caller uses the
        // scene.
        FrameDriver.Step();
        return UI;
    }

    /// <summary>A page as the scene holds it: its widgets made, woken, then hidden until shown.</summary>
    protected static T Page<T>(string name, Action<T> setup = null) where T : BaseViewPage
    {
        // The caller's setup runs before Widgets, and both run inside SceneObject's setup.
        var page = SceneObject<T>(name, p =>
        {
            if (setup != null) setup(p);
            Widgets(p);
        });
        // Every page starts inactive and only appears when Open or a handler shows it.
        page.gameObject.SetActive(false);
        return page;
    }

    /// <summary>Shows the page as the current one and waits until it can be left.</summary>
    protected void Open(BaseViewPage page)
    {
        page.Show(0);
        // CurrentViewPage is assigned by hand, so no transition out of a previous page takes
        // place.
        UI.CurrentViewPage = page;
        // The page gets at most 100 frames to become leavable. If CanTransPage is still false by
        // then, the assert fails.
        Assert.True(FrameDriver.StepUntil(() => page.CanTransPage, 100));
    }

    /// <summary>The scene's pools of the items the pages spawn.</summary>
    protected static void Pools(params GameObject[] prefabs)
    {
        // Each prefab gets a UIPoolObject and becomes the Prefab of its own UIPrefabPool, in the
        // order the prefabs are passed.
        SceneObject<UIPrefabPoolManager>("UIPrefabPoolManager", pool =>
            pool.PrefabPoolCollection = prefabs.Select(p => new UIPrefabPool { Prefab = p.AddComponent<UIPoolObject>() }).ToList());
    }

    /// <summary>
    /// The tests edit the level this returns, such as its Stars or Locked, before opening the map,
    /// so the pages read the changed data.
    /// </summary>
    protected static GDEMapLevelData Level(string key)
    {
        GDEMapLevelData level;
        GDEDataManager.DataDictionary.TryGetCustom(key, out level);
        return level;
    }

    protected static IEnumerable<T> Items<T>(Component list) where T : Component
    {
        // This walks only the direct children of the list, in sibling order. A child without a T
        // yields null rather than being skipped.
        return list.transform.Cast<Transform>().Select(t => t.GetComponent<T>());
    }
}

public class MapTests : RewardMenuTest
{
    /// <summary>
    /// This is set by MapScene and is also the manager's MapViewPage.
    /// </summary>
    MapViewPage Map;

    /// <summary>The menu with the map page, its level cells and the pages it leads to.</summary>
    void MapScene()
    {
        // The guns' models that the detail panel shows.
        foreach (var gun in ItemsDataBase.Instance.GetAllGunsByType(ItemTypes.PrimaryWeapon))
        {
            // Each primary gun gets a prefab with a "Model" child, registered at its PrefabPath so
            // that loading by that path finds it.
            var model = FrameDriver.CreatePrefab(gun.PName);
            Child<Transform>(model.transform, "Model");
            FrameDriver.AddResource(gun.Setting.PrefabPath, model);
        }
        // No ally goes along: the prepare page would show it with an agent's model.
        ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetEquipedAllies()[0], false, AllySlot.Null);
        // GameManager's state is static. Clearing the current level and forcing normal mode makes
        // the map open on the normal tab with nothing preselected.
        GameManager.CurrentPlayingLevel = null;
        GameManager.LevelMode = GameManager.GameMode.Normal;
        MenuScene();
        // Each spawned level cell carries a UICenterOn.
        Pools(Prefab<MapLevelItem>("MapLevelItem", m => m.gameObject.AddComponent<UICenterOn>()));
        UI.MapViewPage = Map = Page<MapViewPage>("MapViewPage", m =>
        {
            // The level grid gets a scroll view and a centring child, and each tab gets an
            // "Active" child as its first child, which the first test reads through GetChild(0).
            // There are four drop slots, three stars and three mission labels.
            m.MapLevelList = Child<UIGrid>(m, "List");
            m.MapLevelList.gameObject.AddComponent<UIScrollView>();
            Child<UICenterOnChild>(m.MapLevelList, "Center");
            m.BtnTabNormal = Child<UIButton>(m, "Normal");
            Child<Transform>(m.BtnTabNormal, "Active");
            m.BtnTabElite = Child<UIButton>(m, "Elite");
            Child<Transform>(m.BtnTabElite, "Active");
            m.DropItems = Parts<LevelDropItem>(m, "Drop", 4);
            m.Stars = Parts<UISprite>(m, "Star", 3).ToList();
            m.Missions = Parts<UILabel>(m, "Mission", 3).ToList();
        });
        // The prepare page has no weapon or item rows, only an ally item with two info cards.
        UI.PrepareViewPage = Page<PrepareViewPage>("PrepareViewPage", p =>
        {
            p.WeaponItems = new PrepareWeaponItem[0];
            p.AllyItem = Widgets(Child<AllyItem>(p, "Allies"));
            p.AllyItem.AllyInfoItem1 = Child<AllyInfoItem>(p.AllyItem, "Info1");
            p.AllyItem.AllyInfoItem2 = Child<AllyInfoItem>(p.AllyItem, "Info2");
            p.PrepareItem = Child<PrepareItem>(p, "Items");
            p.PrepareItem.Items = new PrepareInfoItem[0];
        });
        // Each sweep reward row is spawned from this prefab, with eight drop slots.
        UI.SweepViewPage = Page<SweepViewPage>("SweepViewPage", s =>
            s.RewardItemPrefab = Prefab<SweepRewardItem>("SweepRewardItem", r => r.DropItems = Parts<LevelDropItem>(r, "Drop", 8)));
    }

    MapLevelItem Cell(int index)
    {
        // Single throws when no cell or more than one cell has the name, so the lookup also checks
        // that the index is unique.
        return Items<MapLevelItem>(Map.MapLevelList).Single(cell => cell.name == "level" + index);
    }

    void Click(MapLevelItem cell)
    {
        cell.OnLevelClick();
        // Thirty frames let the selection and the detail panel settle after the handler is called
        // directly.
        FrameDriver.Step(30);
    }

    /// <summary>
    /// This test walks chapter 1 on the normal tab, where cell 0 is open and cells 1 and 2 are
    /// locked, then the elite tab with two cells, then chapter 2 with one locked cell, and finally
    /// starts level 1-1-0 through the prepare page.
    /// </summary>
    [Fact]
    public void LevelSelectShowsChaptersTabsAndLocksAndStartsTheChosenLevel()
    {
        MapScene();
        var scenes = new List<string>();
        // Every scene load is recorded so that the last assert can check that exactly "Loading"
        // and then "Popup" were loaded.
        FrameDriver.SceneLoaded += (scene, additive) => scenes.Add(scene);
        new GameObject("LoadManager").AddComponent<LoadManager>().enabled = false;
        Open(Map);
        FrameDriver.Step(30);

        Assert.Equal("lb-Chapter", Map.ChapterName.text);
        Assert.Equal(4, Map.MapLevelList.transform.childCount);
        Assert.True(Cell(0).Selected.activeSelf);
        Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(i => Cell(i).Locked.activeSelf));
        Assert.False(Map.BtnPrevious.activeSelf);
        Assert.True(Map.BtnNext.activeSelf);
        Assert.True(Map.BtnTabNormal.transform.GetChild(0).gameObject.activeSelf);
        // The detail panel: name, recommended gun and power, missions and drops (diamonds aside).
        Assert.Equal("1-1 map-name-1-1", Map.LevelName.text);
        Assert.Equal("zhuqiang01", Map.RecommendLabel.text);
        Assert.Equal("100", Map.RecommendPowerValue.text);
        Assert.Equal("map-lbl-mission-KillEnemy", Map.Missions[0].text);
        Assert.Equal(new[] { "zhuqiang04", "Health", "exp_10" }, Map.DropItems.Take(3).Select(d => d.Icon.spriteName));
        // Only three drops show, so the fourth slot's group stays hidden.
        Assert.False(Map.DropItems[3].ItemGroup.activeSelf);

        // Pressing go on a locked cell only raises the popup message, and the map stays open.
        Click(Cell(1));
        Map.OnBtnGoOnClick();
        Assert.Equal("msg-unlockCondition-lastlevel", Popup.MessageLabel.text);
        Assert.True(Map.gameObject.activeSelf);

        // SendMessage calls OnClick on the button's object, the same way a click would reach it.
        Map.BtnTabElite.SendMessage("OnClick");
        FrameDriver.Step(30);
        Assert.Equal(GameManager.GameMode.Elite, GameManager.LevelMode);
        Assert.Equal(2, Map.MapLevelList.transform.childCount);
        Assert.True(Cell(0).TitleSpecial.activeSelf);
        Assert.Equal("msg-unlockCondition-eliteMode", GoMessage());

        Map.BtnTabNormal.SendMessage("OnClick");
        FrameDriver.Step(30);
        // Chapter 2 holds one level, and needs player level 10.
        Map.OnBtnNextClick();
        FrameDriver.Step(30);
        Assert.Single(Items<MapLevelItem>(Map.MapLevelList));
        Assert.False(Map.BtnNext.activeSelf);
        Assert.True(Cell(0).ChapterLocked.gameObject.activeSelf);
        // When two unlock conditions are missing, the message joins their keys with "msg-and".
        Assert.Equal("msg-unlockCondition-lastlevel msg-and msg-unlockCondition-unlocklevel", GoMessage());

        Map.OnBtnPreviousClick();
        FrameDriver.Step(30);
        // Going back to chapter 1 keeps the normal mode that the normal tab set.
        Assert.Equal(GameManager.GameMode.Normal, GameManager.LevelMode);
        Map.OnBtnGoOnClick();
        FrameDriver.Step(30);
        // Go on the open first cell selects level "1-1-0", stores its scene name for loading and
        // moves to the prepare page, which records that it came from the map.
        Assert.Equal("1-1-0", GameManager.CurrentPlayingLevelId);
        Assert.Equal("ZLevel.1.1.0", GlobalSettingManager.Instance.storeLoadSceneName);
        Assert.Same(UI.PrepareViewPage, UI.CurrentViewPage);
        Assert.True(UI.PrepareViewPage.gameObject.activeSelf);
        Assert.Equal(PrepareViewPage.From.Map, UI.PrepareViewPage.FromViewPage);

        int stamina = ActionManager.Instance.Stamina;
        UI.PrepareViewPage.OnBtnStartClick();
        FrameDriver.Step(3);
        // Starting the level costs 6 stamina and loads the level's three missions, while the
        // stored scene name stays the same.
        Assert.Equal(stamina - 6, ActionManager.Instance.Stamina);
        Assert.Equal(3, MissionManager.Instance.CurrentLevelMission.Count);
        Assert.Equal("ZLevel.1.1.0", GlobalSettingManager.Instance.storeLoadSceneName);
        Assert.Equal(new[] { "Loading", "Popup" }, scenes);
        Assert.Empty(FrameDriver.Exceptions);
    }

    string GoMessage()
    {
        // The previous message is dismissed first, so the label returned is the one the new go
        // press raised.
        Popup.OnOKClick();
        Map.OnBtnGoOnClick();
        return Popup.MessageLabel.text;
    }

    /// <summary>
    /// The sweep checks are met one by one: cell 1 lacks three stars, cell 0 gets 3 stars but lacks
    /// diamonds for the sweep handler used, and stamina is then cut to 29, one short of five plays
    /// at 6 each (30).
    /// </summary>
    [Fact]
    public void SweepNeedsThreeStarsDiamondsAndStaminaThenShowsAndCreditsEachPlay()
    {
        MapScene();
        Level("MapLevel_1_1_0").Stars = 3;
        Open(Map);
        FrameDriver.Step(30);

        Click(Cell(1));
        Map.OnSweep1ButtonClick();
        Assert.Equal("msg-sweep-stars-not-enouth", Popup.MessageLabel.text);
        Click(Cell(0));
        Popup.OnOKClick();
        Map.OnGuanqiaSweep1ButtonClick();
        Assert.Equal("msg-sweep-diamonds-not-enouth", Popup.MessageLabel.text);
        // Using all but 29 stamina leaves exactly 29.
        ActionManager.Instance.UseStamina(ActionManager.Instance.Stamina - 29);
        Popup.OnOKClick();
        Map.OnSweep5ButtonClick();
        Assert.Equal("msg-stamina-not-enouth", Popup.MessageLabel.text);
        Assert.False(UI.SweepViewPage.gameObject.activeSelf);

        // One more stamina gives 30, which is exactly enough for five plays, so the counter ends
        // at 0.
        ActionManager.Instance.Add(1);
        uint cash = GameManager.PlayerCash, diamonds = GameManager.PlayerDiamond, exp = GameManager.PlayerExp;
        Map.OnSweep5ButtonClick();
        FrameDriver.Step(30);

        Assert.True(UI.SweepViewPage.gameObject.activeSelf);
        var rows = Items<SweepRewardItem>(UI.SweepViewPage.RewardList).ToList();
        Assert.Equal(5, rows.Count);
        Assert.All(rows, row => Assert.Equal("100", row.GoldLabel.text));
        Assert.Equal(0, ActionManager.Instance.Stamina);
        // Five rows of 100 gold each add 500 cash.
        Assert.Equal(cash + 500, GameManager.PlayerCash);
        // Each play: 6 experience, and the exp_10 drop that every play rolls.
        Assert.Equal(exp + 5 * 16, GameManager.PlayerExp);
        // Five diamonds are spent, and each row adds back the diamonds its label shows.
        Assert.Equal(diamonds - 5 + rows.Sum(row => int.Parse(row.DiamondLabel.text)), GameManager.PlayerDiamond);
        int fragments = rows.Sum(row => row.DropItems.Where(d => d.ItemGroup.activeSelf && d.Icon.spriteName == "zhuqiang04").Sum(d => int.Parse(d.Name.text)));
        // The fragments gun 04 holds equal the sum of the "zhuqiang04" drops shown across all
        // rows.
        Assert.Equal(fragments, ItemsDataBase.Instance.GetGunByID("04").CurrentFragments);
        Assert.Empty(FrameDriver.Exceptions);
    }

    /// <summary>
    /// With 1-2-0 and 1-1-1 unlocked, gun 04's fragment page lists three normal and two elite
    /// levels. Go buttons show only on the unlocked ones: 1-1, 1-2 and the elite 1-1.
    /// </summary>
    [Fact]
    public void FragmentsPageShowsTheItemAndTheLevelsThatDropItAndGoOpensOneOnTheMap()
    {
        MapScene();
        Level("MapLevel_1_2_0").Locked = false;
        Level("MapLevel_1_1_1").Locked = false;
        Pools(Prefab<FragmentMapItem>("FragmentMapItem"));
        var fragments = Page<FragmentViewPage>("FragmentViewPage", f =>
        {
            f.AdvancedStars = Parts<UISprite>(f, "Star", 5);
            f.DetailCompos = new AdvanceDetailInfo[0];
        });
        UI.FragmentViewPage = fragments;
        // The warehouse is made the current page first, so the fragment page opens as a popup over
        // it.
        Open(UI.WarehouseViewPage);
        var gun = ItemsDataBase.Instance.GetGunByID("04");
        gun.CurrentFragments = 3;

        UI.OpenPopPage(fragments);
        FragmentViewPage.Instance.ModelToView(gun);
        FrameDriver.Step(10);

        Assert.Equal("zhuqiang04", fragments.NameLabel.text);
        // Only the first of the five advance stars is lit.
        Assert.Equal(new float[] { 1, 0, 0, 0, 0 }, fragments.AdvancedStars.Select(s => s.alpha));
        Assert.Equal("(3/" + gun.NextLevelFragments + ")", fragments.CountLabel.text);
        var cells = Items<FragmentMapItem>(fragments.MapLevelList).ToList();
        Assert.Equal(new[] { "1-1", "1-2", "1-3", "1-1", "1-2" }, cells.Select(c => c.LevelIndex.text));
        Assert.Equal(new[] { true, true, false, true, false }, cells.Select(c => c.goButton.gameObject.activeSelf));

        // Go on the second cell closes the popup and makes the map current, with level 1-2
        // selected.
        cells[1].OnGoClick();
        FrameDriver.Step(30);

        Assert.False(fragments.gameObject.activeSelf);
        Assert.Same(Map, UI.CurrentViewPage);
        Assert.Equal("1-2 map-name-1-2", Map.LevelName.text);
        Assert.True(Cell(1).Selected.activeSelf);

        // An elite level is played in elite mode, as the map's elite tab sets it.
        Open(UI.WarehouseViewPage);
        UI.OpenPopPage(fragments);
        FragmentViewPage.Instance.ModelToView(gun);
        FrameDriver.Step(10);
        // The fourth cell is the elite 1-1, and going to it switches the level mode to elite.
        Items<FragmentMapItem>(fragments.MapLevelList).ElementAt(3).OnGoClick();
        FrameDriver.Step(30);
        Assert.Equal(GameManager.GameMode.Elite, GameManager.LevelMode);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void CupsPageListsTheCupsWithTheirDamageBonus()
    {
        // The gun is bought and the cups refreshed before the menu is built, so the cup page reads
        // the new totals when it opens.
        ItemsDataBase.Instance.GetGunByID("04").IsPurchased = true;
        GameManager.RefreshCups();
        MenuScene();
        Pools(Prefab<CupViewItem>("CupViewItem"));
        UI.CupViewPage = Page<CupViewPage>("CupViewPage", c =>
        {
            c.CupItemList = Child<UIGrid>(c, "List");
            c.CupItemList.gameObject.AddComponent<UIScrollView>();
        });

        Open(UI.CupViewPage);

        var cups = Items<CupViewItem>(UI.CupViewPage.CupItemList).ToList();
        // There are four cups, in the order primary weapon, secondary weapon, armor and ally.
        Assert.Equal(new[] { "cup-title-PrimaryWeapon", "cup-title-SecondaryWeapon", "cup-title-Armor", "cup-title-Ally" }, cups.Select(c => c.Title.text));
        // The first look at the allies gives one.
        Assert.Equal(new[] { "+10%", "+5%", "+5%", "+5%" }, cups.Select(c => c.Demage.text));
        // The first cup shows the "cup_icon_2" icon, with its L2 marker on and L3 off.
        Assert.Equal("cup_icon_2", cups[0].Icon.spriteName);
        Assert.True(cups[0].L2.activeSelf && !cups[0].L3.activeSelf);
    }
}
