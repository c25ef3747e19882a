using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets._Assets_.Scripts.Server;
using belranex.UI;
using LitJson;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's base (Jidi): its pages in the menu, the battle against another player's base, and
/// the PVP lists, against the server stand-in.
/// </summary>
public class JidiTests : MenuTest
{
    /// <summary>The content of the server's reply to the request.</summary>
    static string Content(Action<ServerCallback> request)
    {
        string content = null;
        request(www => content = JsonMapper.ToObject<ResponseObj>(www.text).content ?? string.Empty);
        Wait(() => content != null);
        return content;
    }

    static List<JidiServerData> Bases()
    {
        return JsonMapper.ToObject<List<JidiServerData>>(Content(NetManager.Instance.getUserJidiData));
    }

    /// <summary>
    /// Another player, with a fresh install's gear, who raised his first base's hp to level 2 (+10%) and its attack to
    /// level 3 (+10%), and put Ally_01 on its point 1 and Ally_02 on its point 2.
    /// </summary>
    static Account Rival()
    {
        Account rival = SignIn("rival");
        JidiServerData jidi = Bases()[0];
        foreach (string type in new[] { "hpLevel", "attackLevel", "attackLevel" })
            Content(cb => NetManager.Instance.upgradeJidiLevel(jidi, type, cb));
        jidi.defenderDataList = new List<JidiServerDefenderItem>
        {
            new JidiServerDefenderItem { pointId = 1, allyKey = "Ally_01" },
            new JidiServerDefenderItem { pointId = 2, allyKey = "Ally_02" }
        };
        Content(cb => NetManager.Instance.updateJidiData(jidi, cb));
        return rival;
    }

    /// <summary>The base the match finds for the player signed in, as it leaves it for the battle.</summary>
    static JidiServerData Against()
    {
        var rank = JsonMapper.ToObject<PVPRank>(Content(NetManager.Instance.getUserPvpRank));
        return JsonMapper.ToObject<JidiServerData>(Content(cb => NetManager.Instance.getJidiAgainstPlayers(rank.id, rank.score, string.Empty, rank.pvpGroup, cb)));
    }

    /// <summary>
    /// A component with its widgets, and a child for each of its parts (the project's own
    /// components), built the same way.
    /// </summary>
    static T Build<T>(T component) where T : Component
    {
        Widgets(component);
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.GetValue(component) != null || !typeof(MonoBehaviour).IsAssignableFrom(field.FieldType) || field.FieldType.Assembly != typeof(JidiViewPage).Assembly) continue;
            var child = new GameObject(field.Name);
            child.transform.SetParent(component.transform, false);
            field.SetValue(component, Build(child.AddComponent(field.FieldType)));
        }
        return component;
    }

    /// <summary>The menu scene opened on the base page (or the page of the entry), with the UI pool's prefabs of the
    /// base pages and PVP lists.</summary>
    void BaseMenu(int entry = 5)
    {
        var prefabs = new[]
        {
            Prefab<JidiMapItem>("JidiMapItem1", m => m.JidiSlots = Parts<JidiMapSlotItem>(m, "Slot", 4)),
            Prefab<JidiDefenderItem>("JidiDefenderItem", c => c.gameObject.AddComponent<UISprite>()),
            Prefab<LeaderboardRowController>("LeaderboardRow"),
            Prefab<RecordRowController>("RecordRow", r =>
            {
                r.Result = Parts<UISprite>(r, "Result", 2).ToList();
                r.Status = Parts<UISprite>(r, "Status", 2).ToList();
            }),
            Prefab<RedeemRowController>("RedeemRow")
        };
        SceneObject<UIPrefabPoolManager>("Pools", pools => pools.PrefabPoolCollection = prefabs.Select(p => new UIPrefabPool { Prefab = p.AddComponent<UIPoolObject>() }).ToList());
        MenuScene(entry);
        Build(Ui.JidiUpgradeViewPage);
        Wait(() => Ui.CurrentViewPage.CanTransPage);
    }

    void Open(Action click, BaseViewPage page)
    {
        click();
        Wait(() => Ui.CurrentViewPage == page && page.CanTransPage);
    }

    static string[] Texts(JidiUpgradeItem item)
    {
        return new[] { item.LevelLabel.text, item.BeforeLabel.text, item.AfterLabel.text, item.PriceLabel.text };
    }

    [Fact]
    public void TheUpgradePageBrowsesTheBasesBuysOneActivatesItAndUpgradesItAtTheLevelTablesPrice()
    {
        string name = SignIn("builder").userName;
        BaseMenu();
        JidiUpgradeViewPage page = Ui.JidiUpgradeViewPage;
        JidiUpgradeButtons buttons = page.JidiUpgradeButtons;
        JidiUpgradeItem hp = page.JidiUpgradeListManager.HpUpgradeItem;
        Open(Ui.JidiViewPage.OnUpgradeButtonClick, page);

        // The first base comes bought and in use; its upgrades cost its level-1 row's price.
        Assert.Equal("jidi_yuan_base1", page.Map.spriteName);
        Assert.True(buttons.Used.activeSelf);
        Assert.Equal(new[] { "Lv:1", "0%", "10%", "500" }, Texts(hp));
        Assert.Equal(new[] { "Lv:1", "3", "4", "500" }, Texts(page.JidiUpgradeListManager.CrystalSlotUpgradeItem));
        Assert.True(page.JidiUpgradeListManager.DefendersButton.activeSelf);

        // Left of the first base is the sixth; two to the right, the second is for sale.
        page.OnLeftButtonClick();
        Assert.Equal("jidi_6", page.MapNumber.spriteName);
        Assert.Equal("jidi_dian_y", page.JidiUpgradeMapPageItem.Page6.spriteName);
        Assert.Equal("jidi_dian_b", page.JidiUpgradeMapPageItem.Page1.spriteName);
        page.OnRightButtonClick();
        page.OnRightButtonClick();
        Assert.True(buttons.Buy.activeSelf);
        Assert.Equal("4000", buttons.PriceLabel.text);
        Assert.False(hp.UpgradeLevel.activeSelf);
        Assert.False(page.JidiUpgradeListManager.DefendersButton.activeSelf);

        // 4000 of the 5000 crystals buy it; activated, it takes the first one's place.
        page.OnBuyBaseClick();
        Wait(() => buttons.Own.activeSelf);
        Assert.Equal(name, GameManager.PlayerName);
        page.OnChangeToCurrentClick();
        Wait(() => buttons.Used.activeSelf);
        Assert.False(page.JidiList[0].model.enabled);
        Assert.Equal(new[] { "Lv:1", "0%", "10%", "1000" }, Texts(hp));

        // Its hp upgrade takes the other 1000; the third base is then refused.
        hp.OnUpgradeButtonClick();
        Assert.True(Ui.Waiting.activeSelf);
        Wait(() => !Ui.Waiting.activeSelf);
        Assert.Equal(new[] { "Lv:2", "10%", "20%", "2000" }, Texts(hp));
        hp.OnUpgradeButtonClick();
        Wait(() => UIPopup.CurrentMessage != null);
        Assert.Equal("Not enough crystal", UIPopup.CurrentMessage);
        UIPopup.KillAll();
        Assert.Equal("Lv:2", hp.LevelLabel.text);
        page.OnRightButtonClick();
        page.OnBuyBaseClick();
        Wait(() => UIPopup.CurrentMessage != null);
        Assert.Equal("Not enough crystal", UIPopup.CurrentMessage);
        Assert.True(buttons.Buy.activeSelf);

        // The server keeps the bases as the page shows them.
        var kept = Bases().Select(b => b.model).ToList();
        Assert.Equal(new[] { true, true, false }, kept.Take(3).Select(m => m.purchased));
        Assert.Equal(new[] { false, true, false }, kept.Take(3).Select(m => m.enabled));
        Assert.Equal(new[] { 1, 2 }, kept.Take(2).Select(m => m.hpLevelId));
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AtTheLastLevelTheUpgradeIsHiddenAndNothingIsSent()
    {
        SignIn("climber");
        BaseMenu();
        JidiUpgradeItem hp = Ui.JidiUpgradeViewPage.JidiUpgradeListManager.HpUpgradeItem;
        Open(Ui.JidiViewPage.OnUpgradeButtonClick, Ui.JidiUpgradeViewPage);
        for (int i = 0; i < 2; i++)
        {
            hp.OnUpgradeButtonClick();
            Wait(() => !Ui.Waiting.activeSelf);
        }
        Assert.Equal("Lv:3", hp.LevelLabel.text);
        Assert.False(hp.UpgradeLevel.activeSelf);
        hp.OnUpgradeButtonClick();
        Assert.False(Ui.Waiting.activeSelf);
        Assert.Equal(3, Bases()[0].model.hpLevelId);
    }

    [Fact]
    public void AlliesDraggedOntoTheBasesSlotsArePlacedSwappedAndSavedOnBack()
    {
        SignIn("keeper");
        BaseMenu();
        JidiDefenseViewPage page = Ui.JidiDefenseViewPage;
        Open(Ui.JidiViewPage.OnUpgradeButtonClick, Ui.JidiUpgradeViewPage);
        Open(Ui.JidiUpgradeViewPage.OnDefendButtonClick, page);

        // The map of base 1 with its empty slots, and a card per ally, the first one described.
        JidiMapSlotItem[] slots = page.CurrentJidiMapItem.JidiSlots;
        var cards = page.DefenderList.GetComponentsInChildren<JidiDefenderItem>().ToList();
        Assert.Equal(ItemsDataBase.Instance.GetAllAllies().Select(a => a.ID), cards.Select(c => c.Ally.ID));
        Assert.Equal(cards[0].Ally.LocalizedName, page.AllyNameLabel.text);
        Assert.All(slots, slot => Assert.Equal(0, slot.transform.childCount));

        // Ally 2 onto slot 1 and ally 3 onto slot 2; slot 1's card onto slot 2 swaps them.
        Drag(cards[1], slots[1]);
        Drag(cards[2], slots[2]);
        Assert.Equal(Color.gray, cards[1].GetComponent<UISprite>().color);
        Assert.Equal(Color.white, cards[0].GetComponent<UISprite>().color);
        Drag(slots[1].GetComponentInChildren<JidiDefenderItem>(), slots[2]);
        Assert.Equal(cards[2].Ally, slots[1].GetComponentInChildren<JidiDefenderItem>().Ally);
        Assert.Equal(cards[1].Ally, slots[2].GetComponentInChildren<JidiDefenderItem>().Ally);
        Assert.Equal(1, slots[2].transform.childCount);

        // A card dropped on nothing changes nothing; a click describes its ally.
        Drag(cards[0], null);
        Assert.Equal(2, page.CurrentSlotAllies.Count);
        cards[2].SendMessage("OnClick");
        Assert.Equal(cards[2].Ally.LocalizedName, page.AllyNameLabel.text);

        page.OnBackButtonClick();
        Wait(() => Ui.CurrentViewPage == Ui.JidiViewPage);
        var kept = Bases()[0].defenderDataList.OrderBy(d => d.pointId).ToList();
        Assert.Equal(new[] { 1, 2 }, kept.Select(d => d.pointId));
        Assert.Equal(new[] { cards[2].Ally.ID, cards[1].Ally.ID }, kept.Select(d => d.allyKey));
        Assert.Empty(FrameDriver.Exceptions);
    }

    static void Drag(JidiDefenderItem card, JidiMapSlotItem slot)
    {
        UICamera.hoveredObject = slot == null ? null : slot.gameObject;
        card.SendMessage("OnDragEnd");
    }

    [Fact]
    public void TheMatchFindsARivalsBaseShowsBothSidesAndStartsTheBattleInThatBasesScene()
    {
        string other = Rival().userName;
        string rival = Rival().userName;
        string name = SignIn("attacker").userName;
        BaseMenu(4);
        Open(Ui.PVPViewPage.OnJidiButtonClick, Ui.JidiViewPage);
        JidiMatchConfirmViewPage match = Ui.JidiMatchConfirmViewPage;
        Open(Ui.JidiViewPage.OnMatchButtonClick, match);

        PVPRank own = ServerData.playerPvpRank;
        Assert.Equal(new[] { name, "1000", own.rank.ToString(), "pvp-group-Bronze" }, new[] { match.BlueName.text, match.BlueScore.text, match.BlueRank.text, match.BlueGroup.text });
        Assert.Equal(new[] { rival, "1000", "pvp-group-Bronze" }, new[] { match.RedName.text, match.RedScore.text, match.RedGroup.text });
        JidiServerData against = GlobalSettingManager.Instance.JidiAgainst;
        Assert.Equal(rival, against.playerInfo.name);
        Assert.Equal(2, against.defenderDataList.Count);
        Assert.Equal("Jidi1", GlobalSettingManager.Instance.storeLoadSceneName);

        // After the rival's base lost an attack, a new search finds the other base, the one the battle attacks.
        Content(cb => NetManager.Instance.uploadJidiResult(new JidiUploadModel { jidiId = against.model.id, result = 1 }, cb));
        match.OnSearchBtnClick();
        Wait(() => !Ui.Waiting.activeSelf);
        Assert.Equal(new[] { other, other }, new[] { match.RedName.text, GlobalSettingManager.Instance.JidiAgainst.playerInfo.name });

        var scenes = new List<string>();
        FrameDriver.SceneLoaded += (scene, additive) => scenes.Add(scene);
        match.OnStartBtnClick();
        Wait(() => scenes.Count > 0);
        Assert.Equal("Loading", scenes[0]);
    }

    GamingUIManager UI;
    JidiResultController Result;
    AgentPlayer Player;

    /// <summary>
    /// The battle scene of a base, against the base the match found for the player signed in: fort
    /// 1 with the rival's points 1 and 2 at E1 and E2, fort 2 with the rival's own point 3 at E3;
    /// the player's positions P1 and P2; the managers, the result page and the player; the rival's
    /// allies and armour as prefabs of the pool.
    /// </summary>
    void BattleScene()
    {
        JidiServerData against = Against();
        SceneObject<GlobalSettingManager>("GlobalSettingManager", g => g.JidiAgainst = against);
        SceneObject<MissionManager>("MissionManager", m => m.Stats = new List<Mission>());
        SceneObject<MissionController>("MissionController");
        var pool = SceneObject<SpawnPool>(GlobalKeys.POOL_WILL_DESTROY);
        foreach (string name in new[] { "Ally12_pvp", "Ally14_pvp", "Armor01_pvp" })
        {
            var prefab = FrameDriver.CreatePrefab(name);
            if (name.StartsWith("Armor"))
            {
                prefab.AddComponent<AgentEnemyPlayer>();
                prefab.AddComponent<EnemyPlayerComponet>();
                prefab.AddComponent<EnemyPlayerWeaponController>();
            }
            else
            {
                prefab.AddComponent<AgentEnemy>();
                prefab.AddComponent<EnemyComponet>();
                prefab.AddComponent<EnemyAllyWeaponController>();
            }
            prefab.AddComponent<NavMeshAgent>();
            Child<HitZone>(prefab.transform, "Body");
            pool.prefabs[name] = prefab.transform;
        }
        SceneObject<JidiLevelManager>("LevelManager", l =>
        {
            l.EnemyControlPoints = new[] { Point("E1", -5, 20), Point("E2", 5, 20), Point("E3", 0, 30) };
            l.PlayerControlPoints = new[] { Point("P1", 0, 0), Point("P2", 0, 8) };
            l.JidiEnemyPoints = new List<JidiEnemyPoint>
            {
                new JidiEnemyPoint(1, 1, 1, false, "E1", "E1"),
                new JidiEnemyPoint(1, 2, 1, false, "E2", "E2"),
                new JidiEnemyPoint(2, 3, 1, true, "E3", "E3")
            };
        });
        // The player's own ally stays behind: the scene has no points for it.
        ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetEquipedAllies()[0], false, AllySlot.Null);
        SceneObject<AllyManager>("AllyManager");
        SceneObject<PlayerPositionController>("PlayerPosition");
        SceneObject<JidiWaveManager>("JidiWaveManager");
        UI = SceneObject<GamingUIManager>("GamingUI", ui =>
        {
            ui.Gaming = Child<CanvasGroup>(ui, "Gaming");
            ui.Pause = Child<CanvasGroup>(ui, "Pause");
            ui.Result = Child<CanvasGroup>(ui, "Result");
            Result = Widgets(ui.Result.gameObject.AddComponent<JidiResultController>());
            Result.Victory.SetActive(false);
            Result.Lose.SetActive(false);
        });
        SceneObject<GamingManager>("GamingManager", g =>
        {
            g.UIManager = UI;
            g.gameObject.AddComponent<JidiManager>().ResultView = Result;
        });
        Player = SceneObject<AgentPlayer>("Player", p => Child<HitZone>(p, "Body"));
    }

    static GameObject Point(string name, float x, float z)
    {
        var point = new GameObject(name);
        point.transform.position = new Vector3(x, 0f, z);
        return point;
    }

    static List<AgentEnemy> Enemies
    {
        get { return AgentEnemy.AgentEnemies.Values.Where(e => e.IsAlive).ToList(); }
    }

    static void Kill(com.lanbenex.Agent agent)
    {
        agent.OnHitZoneMeleeDamage(agent.GetComponentInChildren<HitZone>(), new DamageData { Damage = 100000f });
    }

    /// <summary>The last battle record of the account, signed in again.</summary>
    static PVPRecord LastRecord(Account account)
    {
        SignIn(account.userName, true);
        return JsonMapper.ToObject<List<PVPRecord>>(Content(NetManager.Instance.getPvpRecordList))[0];
    }

    [Fact]
    public void TheRivalsDefendersSpawnFortByFortWithHisBasesBonusesAndClearingThemWins()
    {
        Account rival = Rival();
        Account player = SignIn("attacker");
        BattleScene();

        // A second after the start, fort 1: the rival's allies at their points, with his base's +10% hp and attack.
        FrameDriver.Step(30);
        Assert.Empty(Enemies);
        Wait(() => Enemies.Count == 2);
        FrameDriver.Step();
        var ally = Enemies.Single(e => e.name.StartsWith("Ally12"));
        Assert.Equal(440f, ally.MaxHP, 3);
        Assert.Equal(new[] { "E1", "E1" }, ((EnemyComponet)ally.AiComponet).AttackPoints);
        var damage = ally.GetComponent<EnemyAllyWeaponController>().AllyDamage;
        Assert.Equal(13.2f, damage["301"], 3);
        Assert.Equal(66f, damage["302"], 3);
        Assert.Equal(550f, Enemies.Single(e => e.name.StartsWith("Ally14")).MaxHP, 3);

        // Fort 1 cleared, the player walks to his next position, then the rival himself comes, armed with his equipped guns.
        Enemies.ForEach(Kill);
        Wait(() => Enemies.Count == 1);
        FrameDriver.Step();
        Assert.Equal(8f, Player.transform.position.z, 3);
        var rivalPlayer = (AgentEnemyPlayer)Enemies[0];
        Assert.Equal(220f, rivalPlayer.MaxHP, 3);
        Assert.Equal(100f, rivalPlayer.GetComponent<EnemyPlayerComponet>().MaxArmor);
        var weapons = rivalPlayer.GetComponent<EnemyPlayerWeaponController>();
        Assert.Equal(new[] { "01", "101" }, weapons.weaponDamages.Keys);
        Assert.Equal(33f, weapons.weaponDamages["01"], 3);
        Assert.Equal(3, weapons.RPGNumber);

        // The last fort cleared wins: the result shows, and the server moves 10 points of score from the rival to the player.
        Kill(rivalPlayer);
        Wait(() => ServerData.playerPvpRank != null && ServerData.playerPvpRank.playerName == player.userName);
        Assert.True(UI.UiStateMachine.currentState is GamingUIStateVictory);
        Assert.True(Result.Victory.activeSelf);
        Assert.False(Result.Lose.activeSelf);
        Assert.Equal(new[] { 1010, 1, GameServer.WinCoins }, new[] { ServerData.playerPvpRank.score, ServerData.playerPvpRank.attackWin, ServerData.playerPvpRank.pvpCoins });
        Result.OnBackButtonClick();
        Assert.Equal(5, GlobalSettingManager.Instance.uiEntry);
        Assert.Empty(FrameDriver.Exceptions);

        PVPRecord defence = LastRecord(rival);
        Assert.Equal(new[] { 0, 0, -10 }, new[] { defence.role, defence.result, defence.rankChange });
        Assert.Equal(player.userName, defence.fightName);
    }

    [Fact]
    public void ThePlayersDeathLosesTheBattleAgainstTheGearTheRivalUpgraded()
    {
        Account rival = Rival();
        // The rival raises his rifle ally's hp on the warehouse page, a level above a fresh install's, and closes the game.
        Warehouse(ItemTypes.Ally);
        UIModelState.Instance.Next();
        Settle();
        UIModelState.Instance.SecondCompoUpgrade();
        Wait(() => !Ui.Waiting.activeSelf);
        Relaunch();
        Account player = SignIn("loser");
        BattleScene();
        // A defender missing from the rival's gear leaves its point empty, and the battle goes on.
        GlobalSettingManager.Instance.JidiAgainst.playerInfo.equipments.Find(e => e.itemType == (int)ItemTypes.Ally).items.RemoveAll(i => i.key == "Ally_02");
        Wait(() => Enemies.Count == 1);
        FrameDriver.Step();
        Assert.Equal(484f, Enemies.Single(e => e.name.StartsWith("Ally12")).MaxHP, 3);
        Kill(Player);
        Wait(() => ServerData.playerPvpRank != null && ServerData.playerPvpRank.playerName == player.userName);
        Assert.True(UI.UiStateMachine.currentState is GamingUIStateLoose);
        Assert.True(Result.Lose.activeSelf);
        Assert.False(Result.Victory.activeSelf);
        Assert.Equal(990, ServerData.playerPvpRank.score);
        Assert.Equal(1, LastRecord(rival).result);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void ALeaderboardRowOpensItsPlayersDetailsAndTheRecordAndRedeemRowsShowTheirData()
    {
        Account rival = Rival();
        Account player = SignIn("ranked");
        // A won attack on the rival's base, as the battle's result page sends it.
        var upload = new JidiUploadModel { jidiId = Against().model.id, result = 1 };
        Content(cb => NetManager.Instance.uploadJidiResult(upload, cb));
        BaseMenu(4);
        PVPViewPage pvp = Ui.PVPViewPage;

        pvp.OnLeaderboardButtonClick();
        Wait(() => !Ui.Waiting.activeSelf);
        var rows = Ui.LeaderboardPopPage.RowList.GetComponentsInChildren<LeaderboardRowController>();
        LeaderboardRowController row = rows.Single(r => r.Name.text == player.userName);
        Assert.Equal(1010.ToString("N0"), row.Score.text);
        Assert.Equal(990.ToString("N0"), rows.Single(r => r.Name.text == rival.userName).Score.text);
        FrameDriver.Step();
        row.OnClick();
        LeaderboardDetailInfo detail = Ui.LeaderboardDetailInfo;
        Wait(() => detail.NameLabel.text == player.userName);
        Assert.Equal(new[] { row.Rank.text, "pvp-group-Bronze", "100.0%" }, new[] { detail.RankLabel.text, detail.GroupLabel.text, detail.VictoryRateLabel.text });

        pvp.OnRecordsButtonClick();
        Wait(() => Ui.PVPRecordsPopPage.RowList.transform.childCount == 1 && !Ui.Waiting.activeSelf);
        var record = Ui.PVPRecordsPopPage.RowList.GetComponentInChildren<RecordRowController>();
        Assert.Equal(rival.userName, record.Name.text);
        Assert.Equal(new[] { true, false, true, false, true }, new[] { record.Result[0], record.Result[1], record.Status[0], record.Status[1], record.Share }.Select(w => w.gameObject.activeSelf));

        // The won battle's coins buy the cheapest item only.
        pvp.OnRedeemButtonClick();
        Wait(() => Ui.PVPRedeemPopPage.RowList.transform.childCount == 3 && !Ui.Waiting.activeSelf);
        Assert.Equal(GameServer.WinCoins, PVPRedeemPopPage.PVP_COIN);
        var items = Ui.PVPRedeemPopPage.RowList.GetComponentsInChildren<RedeemRowController>();
        Assert.Equal(new[] { "Health", "Revive", "RPG" }, items.Select(i => i.Name.text));
        Assert.Equal(new[] { Color.white, Color.red, Color.red }, items.Select(i => i.Price.gradientTop));
        Assert.Empty(FrameDriver.Exceptions);
    }
}
