/*
 * Drives whole levels frame by frame. LevelTest builds a level scene in code from spawn pools,
 * control points, managers, a result page and an armed player. The tests then step frames and
 * check waves, wins, losses, rewards, allies, pausing, aiming and the HUD. PlayLevel writes the
 * level into GameManager and the missions into a MissionManager before it adds the other scene
 * objects, and it must run before a test steps any frame. The UI, Result, Player and Layout fields
 * hand what PlayLevel built to the test bodies, and Enemies reads the live enemy registry on every
 * call. Many tests end by asserting that no exception was recorded while frames ran.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing a level: what the menu leaves for it, the objects its scene and prefabs hold, and the
/// player's hands on the fire button.
/// </summary>
public abstract class LevelTest : EngineTest
{
    /// <summary>
    /// Set by PlayLevel to the GamingUIManager whose Gaming, Pause and Result canvas groups the
    /// tests read for the current UI state and each page's alpha.
    /// </summary>
    protected GamingUIManager UI;
    /// <summary>
    /// The result page controller on the Result canvas group. PlayLevel fills its GameObject and
    /// Text fields by reflection, so tests can read TopV, TopL, Buttons and the reward texts.
    /// </summary>
    protected GameResultController Result;
    /// <summary>
    /// Built last in PlayLevel, after the pools, because its guns take the pooled bullet prefab.
    /// </summary>
    protected AgentPlayer Player;
    /// <summary>
    /// Holds the wave ID and the control points. Tests may replace its PlayerControlPoints or
    /// AlliesControlPoints after PlayLevel and before the first step.
    /// </summary>
    protected LevelManager Layout;

    /// <summary>
    /// The level of the map key with its missions, as the map page prepares it, then the scene:
    /// the pools with the soldier, bullet, icon and blast prefabs, the control points E1-E3, the
    /// player's positions P1 and P2, the managers, the HUD and the result page, and the player
    /// with his two guns and his camera.
    /// </summary>
    protected void PlayLevel(string levelKey, string waveId, params Mission[] missions)
    {
        // The tutorial's ally stays behind: the scene has no points for it.
        ItemsDataBase.Instance.Equip(ItemsDataBase.Instance.GetEquipedAllies()[0], false, AllySlot.Null);
        // The bool returned by TryGetCustom is ignored, so the level key must exist in the game
        // data.
        GDEMapLevelData level;
        ItemsDataBase.Instance.GetEquipedGuns();
        GDEDataManager.DataDictionary.TryGetCustom(levelKey, out level);
        GameManager.CurrentPlayingLevel = level;
        var missionManager = SceneObject<MissionManager>("MissionManager", m => m.Stats = new List<Mission>());
        SceneObject<MissionController>("MissionController");
        // The missions passed in replace the list stored for the current level, and
        // AddCurrentLevelMissions then takes them up. With no missions passed, the list is empty.
        missionManager.AllLevelMissions[GameManager.CurrentPlayingLevelId] = missions.ToList();
        missionManager.AddCurrentLevelMissions(GameManager.CurrentPlayingLevelId);

        // The icon is built first because the soldier's AutoTrackingComponent points at it and the
        // HUD pool holds it. The auto tracking test finds this icon's AutoTrackingHint and reads
        // its arrow.
        var icon = FrameDriver.CreatePrefab("EnemyIcon").AddComponent<UIFollowEnemy>();
        icon.screenMode = UIFollowEnemy.Mode.Out;
        icon.image = Child<Image>(icon, "Icon");
        icon.gameObject.AddComponent<AutoTrackingHint>().arrow = Child<Image>(icon, "Arrow");
        // The soldier prefab is registered under its own name, "Soldier". The missing-enemy test
        // takes it out of the pool by that name.
        var soldier = FrameDriver.CreatePrefab("Soldier");
        soldier.AddComponent<AgentEnemy>();
        soldier.AddComponent<EnemyComponet>();
        soldier.AddComponent<NavMeshAgent>();
        soldier.AddComponent<Animator>();
        soldier.AddComponent<AutoTrackingComponent>().iconPrefab = icon.transform;
        Child<HitZone>(soldier.transform, "Body");
        var blast = FrameDriver.CreatePrefab("Blast").AddComponent<Explosion>();
        // Pool keys each prefab by its name, so later lookups use "Soldier", "Bullet" and "Blast".
        Pool(GlobalKeys.POOL_WILL_DESTROY, soldier.transform);
        Pool(GlobalKeys.POOL_SIMPLE_BULLETS, FrameDriver.CreatePrefab("Bullet").AddComponent<Projectile>().transform);
        Pool(GlobalKeys.POOL_UI_HUD, icon.transform);
        Pool(GlobalKeys.POOL_WEAPON_EFFECTS, blast.transform);

        // Enemy points E1, E2 and E3 sit at x -5, 5 and 0. The first wave test expects its two
        // soldiers at x -5 and 5. The missing-enemy test expects its soldier at (-5, 0, 20) with
        // attack point E1. P1 and P2 are 8 apart on z, the distance the move-forward asserts
        // check.
        Layout = SceneObject<LevelManager>("LevelManager", l =>
        {
            l.WaveID = waveId;
            l.EnemyControlPoints = new[] { Point("E1", -5, 20), Point("E2", 5, 20), Point("E3", 0, 30) };
            l.PlayerControlPoints = new[] { Point("P1", 0, 0), Point("P2", 0, 8) };
        });
        // These managers get no set-up here. The wave tests read WaveManager.Instance, and the
        // ally test reads AllyManager.Instance and PlayerPositionController.
        SceneObject<AllyManager>("AllyManager");
        SceneObject<PlayerPositionController>("PlayerPosition");
        SceneObject<ProjectileEffectManager>("ProjectileEffects");
        SceneObject<WaveManager>("WaveManager");
        SceneObject<WaveEventManager>("WaveEventManager");

        UI = SceneObject<GamingUIManager>("GamingUI", ui =>
        {
            ui.Gaming = Child<CanvasGroup>(ui, "Gaming");
            ui.Pause = Child<CanvasGroup>(ui, "Pause");
            ui.Result = Child<CanvasGroup>(ui, "Result");
            Result = ui.Result.gameObject.AddComponent<GameResultController>();
            // The result page is wired by field name. Each public GameObject or Text field of
            // GameResultController gets a child of the same name, so a new field of either type is
            // wired with no edit here.
            foreach (var field in typeof(GameResultController).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                field.SetValue(Result, Child<Transform>(Result, field.Name).gameObject);
            foreach (var field in typeof(GameResultController).GetFields().Where(f => f.FieldType == typeof(Text)))
                field.SetValue(Result, Child<Text>(Result, field.Name));
            // Three stars and three mission lines, named Star0 to Star2 and Mission0 to Mission2.
            // The win test checks them against its three missions.
            Result.Stars = Enumerable.Range(0, 3).Select(i => Child<StarResultController>(Result, "Star" + i)).ToArray();
            Result.Missions = Enumerable.Range(0, 3).Select(i =>
            {
                var line = Child<MissionResultController>(Result, "Mission" + i);
                line.Description = Child<Text>(line, "Description");
                line.Done = Child<Transform>(line, "Done").gameObject;
                return line;
            }).ToArray();
            Result.DropResultController = Child<DropResultController>(Result, "Drops");
        });
        // The pause test reaches this manager through GamingManager.Instance.
        SceneObject<GamingManager>("GamingManager", g => g.UIManager = UI);

        Player = SceneObject<AgentPlayer>("Player", p =>
        {
            // This lookup needs POOL_SIMPLE_BULLETS to be registered already, which Pool does
            // above.
            var bullet = PoolManager.Pools[GlobalKeys.POOL_SIMPLE_BULLETS].prefabs["Bullet"].GetComponent<Projectile>();
            // Two guns, Primary and Secondary, become the weapon list, and both fire the same
            // pooled Projectile.
            p.gameObject.AddComponent<PlayerWeaponsController>().Weapons = new[] { "Primary", "Secondary" }.Select(name =>
            {
                var gun = Child<WeaponFirearm>(p, name);
                gun.Projectile = bullet;
                return new WeaponController.WeaponItem { Weapon = gun };
            }).ToArray();
            p.gameObject.AddComponent<PlayerController>();
            Child<HitZone>(p, "Body");
            // The MainCamera tag makes Camera.main return this camera, which Shoot and the aiming
            // tests turn toward their targets.
            Child<Camera>(p, "Camera").gameObject.tag = "MainCamera";
        });
    }

    /// <summary>
    /// Creates a scene SpawnPool named by the pool key and registers the prefab under the prefab's
    /// own name.
    /// </summary>
    protected static void Pool(string name, Transform prefab)
    {
        SceneObject<SpawnPool>(name).prefabs[prefab.name] = prefab;
    }

    /// <summary>
    /// Points stand at y 0, so P2 at (0, 8) is where the move-forward asserts expect z 8.
    /// </summary>
    protected static GameObject Point(string name, float x, float z)
    {
        var point = new GameObject(name);
        point.transform.position = new Vector3(x, 0f, z);
        return point;
    }

    /// <summary>
    /// Builds a fresh list on every read, so a copy held across frames misses enemies spawned
    /// since. Tests therefore read it again inside each StepUntil predicate.
    /// </summary>
    protected static List<AgentEnemy> Enemies
    {
        get { return AgentEnemy.AgentEnemies.Values.ToList(); }
    }

    /// <summary>
    /// The player keeps the enemy in his sights and holds the fire button until it falls.
    /// </summary>
    protected static void Shoot(AgentEnemy enemy)
    {
        PlayerController.Instance.OnFireButtonClickBegin();
        // The camera is re-aimed on every frame because the enemy can move. The fire button stays
        // held until the predicate sees the enemy dead, and the assert fails if that takes longer
        // than the bound given to StepUntil.
        Assert.True(FrameDriver.StepUntil(() =>
        {
            Camera.main.transform.LookAt(enemy.BodyPosition);
            return !enemy.IsAlive;
        }, 300));
        // Releasing the button ends the burst, so the following steps do not keep firing.
        PlayerController.Instance.OnFireButtonClickEnd();
    }
}

public class LevelTests : LevelTest
{
    [Fact]
    public void WavesSpawnAtTheirPointsAndAdvanceWhenClearedWhenTheEventFinishesAndWhenTheirTimeEnds()
    {
        // Wave 1-1-0 is expected to give two soldiers first, then a move forward to P2 after both
        // die, then one soldier in a timed wave, then a last wave of two.
        PlayLevel("MapLevel_1_1_0", "1-1-0");

        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 2 && Enemies.All(e => e.IsAlive), 60));
        Assert.Equal(0, WaveManager.Instance.CurrentWaveIndex);
        Assert.Equal(new[] { -5f, 5f }, Enemies.Select(e => e.transform.position.x).OrderBy(x => x));
        Assert.Equal(100f, Enemies[0].MaxHP);

        // After the first kill the wave index is still 0, because one soldier remains. The second
        // kill clears the wave.
        Shoot(Enemies[0]);
        FrameDriver.Step(5);
        Assert.Equal(0, WaveManager.Instance.CurrentWaveIndex);
        Shoot(Enemies[0]);

        // The next wave moves the player forward; the wave after starts once he is there.
        Assert.True(FrameDriver.StepUntil(() => WaveManager.Instance.CurrentWaveIndex == 2, 200));
        // P2's z, checked to three decimal places.
        Assert.Equal(8f, Player.transform.position.z, 3);
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));

        // Its ten seconds pass with the soldier alive: the last wave comes.
        FrameDriver.Step(290);
        // After 290 steps the index is still 2, so the timed wave ends only near that mark. The
        // next line waits up to 30 more steps for index 3.
        Assert.Equal(2, WaveManager.Instance.CurrentWaveIndex);
        Assert.True(FrameDriver.StepUntil(() => WaveManager.Instance.CurrentWaveIndex == 3, 30));
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 2, 30));
        Assert.Empty(FrameDriver.Exceptions);
    }

    /// <summary>
    /// Builds a one-game mission with a single reward and an empty ID. The tests pass an id only
    /// for item rewards.
    /// </summary>
    static Mission Mission(MissionType type, float target, MissionReward.Type reward, string id, int value)
    {
        return new Mission(MissionCategory.OneGame, target, new List<MissionReward> { new MissionReward(reward, id, value) }) { Type = type, ID = string.Empty };
    }

    /// <summary>
    /// Reads a map level by key. The tests use it after a game to see the saved stars and lock
    /// flags.
    /// </summary>
    static GDEMapLevelData MapLevel(string key)
    {
        GDEMapLevelData level;
        GDEDataManager.DataDictionary.TryGetCustom(key, out level);
        return level;
    }

    [Fact]
    public void ClearingTheLastWaveWinsScoresTheMissionsAndCreditsTheResult()
    {
        // Missions 0 and 1 are expected done after the win. Mission 2, an ally alive, is expected
        // not done, because PlayLevel unequips the tutorial ally.
        var missions = new[]
        {
            Mission(MissionType.KillEnemy, 1, MissionReward.Type.Coin, null, 50),
            Mission(MissionType.PlayerHPRemain, 50, MissionReward.Type.Exp, null, 2),
            Mission(MissionType.AllyAlive, 1, MissionReward.Type.Item, "Health", 1),
        };
        // Waits for the single soldier of wave 1-2-0, kills it and expects the victory state
        // within five steps. It then steps 15 more so the result page is shown.
        System.Action win = () =>
        {
            Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
            Shoot(Enemies[0]);
            Assert.True(FrameDriver.StepUntil(() => UI.UiStateMachine.currentState is GamingUIStateVictory, 5));
            FrameDriver.Step(15);
        };
        PlayLevel("MapLevel_1_1_0", "1-2-0", missions);
        // Cash and exp are taken before the win so each credit can be checked as a difference.
        uint cash = GameManager.PlayerCash, exp = GameManager.PlayerExp;
        win();

        Assert.Equal(1f, UI.Result.alpha);
        Assert.True(Result.TopV.activeSelf);
        Assert.False(Result.TopL.activeSelf);
        Assert.Equal(new[] { true, true, false }, Result.Stars.Select(star => star.gameObject.activeSelf));
        Assert.True(Result.Missions[0].Done.activeSelf);
        Assert.False(Result.Missions[2].Done.activeSelf);
        // Worked: the page shows 100 for the level and 52 for the stars, 152 coins in all. The
        // kill mission's own 50 coins come on top, so cash rises by 202.
        Assert.Equal("100", Result.LevelReward.text);
        Assert.Equal("52", Result.StarReward.text);
        Assert.Equal("6", Result.Exp.text);
        // The page's coins, and each done mission's own coin and exp rewards once.
        Assert.Equal(cash + 152 + 50, GameManager.PlayerCash);
        var drops = Result.DropResultController.Rewards;
        Assert.Contains(drops, drop => drop.ItemType == 5);
        // Exp rises by the 6 on the page, the 2 from the HP mission's reward, and the Max of every
        // drop of ItemType 5. The line above first requires at least one such drop.
        Assert.Equal(exp + 6 + 2 + drops.Where(drop => drop.ItemType == 5).Sum(drop => drop.Max), GameManager.PlayerExp);
        Assert.False(Result.Buttons.activeSelf);
        // The buttons are still hidden after the 15 steps in win, and shown after 130 more.
        FrameDriver.Step(130);
        Assert.True(Result.Buttons.activeSelf);

        // After the relaunch the saved state is read back: two stars for level 1-1, the next level
        // unlocked, and the kill mission recorded as done for 1-1-0.
        Relaunch();
        ItemsDataBase.Instance.GetEquipedGuns();
        Assert.Equal(2, MapLevel("MapLevel_1_1_0").Stars);
        Assert.False(MapLevel("MapLevel_1_2_0").Locked);
        Assert.True(missions[0].IsDoneSelf("1-1-0"));

        // A second win credits the page again, but not the missions' own rewards.
        PlayLevel("MapLevel_1_1_0", "1-2-0", missions);
        cash = GameManager.PlayerCash;
        exp = GameManager.PlayerExp;
        win();
        Assert.Equal("52", Result.StarReward.text);
        // Worked: cash now rises by 152 alone, and exp by 6 plus the item drops.
        Assert.Equal(cash + 152, GameManager.PlayerCash);
        drops = Result.DropResultController.Rewards;
        Assert.Equal(exp + 6 + drops.Where(drop => drop.ItemType == 5).Sum(drop => drop.Max), GameManager.PlayerExp);
        // Shown once more, the page counts the missions' coins once.
        Result.SetResultType(GameResultDefine.Victory);
        FrameDriver.Step();
        Assert.Equal("52", Result.StarReward.text);

        // After a relaunch the map's level panel marks the done missions.
        Relaunch();
        // The MissionManager is rebuilt as PlayLevel builds it. GetMissionState is expected to
        // give 1 for each done mission and 0 for the ally mission.
        var manager = SceneObject<MissionManager>("MissionManager", m => m.Stats = new List<Mission>());
        manager.AllLevelMissions["1-1-0"] = missions.ToList();
        Assert.Equal(new[] { 1, 1, 0 }, manager.GetMissionState("1_1_0", "1-1-0"));
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void EquippedAlliesTakeTheirPointsAndTheMoveForwardFinishesWhenAllHaveArrived()
    {
        // The tutorial's ally moves to the right slot.
        var rifle = ItemsDataBase.Instance.GetAllyByID("Ally_01");
        ItemsDataBase.Instance.Equip(rifle, false, AllySlot.Null);
        ItemsDataBase.Instance.Equip(rifle, true, AllySlot.Right);
        // The test registers the ally prefab at the resource path Allies/Ally12, and its
        // NavMeshAgent walks at speed 4.
        var prefab = FrameDriver.CreatePrefab("Ally12");
        prefab.AddComponent<AgentAlly>();
        prefab.AddComponent<AllyComponent>();
        prefab.AddComponent<NavMeshAgent>().speed = 4f;
        prefab.AddComponent<Animator>();
        FrameDriver.AddResource("Allies/Ally12", prefab);
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        // Set before the first step. The ally in the right slot is expected at P1.1, x 2, with
        // AllyIndex 1, and later at P2.1's z of 8.
        Layout.AlliesControlPoints = new[] { Point("P1.1", 2, 0), Point("P2.1", 2, 8) };
        FrameDriver.Step(2);
        var ally = AllyManager.Instance.Allies.Single();
        Assert.True(AllyManager.Instance.IsInited);
        Assert.Equal(1, ally.AllyIndex);
        Assert.Equal(new Vector3(2f, 0f, 0f), ally.transform.position);

        bool moved = false;
        // The broadcast requests a move forward and passes "Moved" as its second argument. The
        // test listens for that message and requires it within 200 steps, with the player and the
        // ally both at z 8.
        Messenger.AddListener("Moved", () => moved = true);
        Messenger.Broadcast(WaveManager.WaveEvent.PlayerMoveForward.ToString(), "Moved", string.Empty);
        Assert.True(FrameDriver.StepUntil(() => moved, 200));
        Assert.Equal(8f, Player.transform.position.z, 3);
        Assert.Equal(8f, ally.transform.position.z, 1);
        Assert.Equal(1, PlayerPositionController.OurAgentCount);
    }

    [Fact]
    public void ReachingTheKillTargetWinsWithEnemiesLeft()
    {
        // Wave 1-4-0 gives three soldiers. The second kill wins the level with one soldier still
        // alive, and the player is then invincible.
        PlayLevel("MapLevel_1_1_0", "1-4-0");
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 3 && Enemies.All(e => e.IsAlive), 30));
        Shoot(Enemies[0]);
        FrameDriver.Step(5);
        Assert.IsType<GamingUIStateGaming>(UI.UiStateMachine.currentState);
        Shoot(Enemies[0]);
        Assert.True(FrameDriver.StepUntil(() => UI.UiStateMachine.currentState is GamingUIStateVictory, 5));
        Assert.Single(Enemies);
        Assert.True(Player.IsInvincible);
    }

    [Fact]
    public void SurvivingTheTimeLimitWinsThreeSecondsLater()
    {
        // Wave 1-5-0 is expected to end the game between 5 and 5.5 seconds of game time with its
        // soldier alive. Victory should follow between 8 and 8.5 seconds.
        PlayLevel("MapLevel_1_1_0", "1-5-0");
        Assert.True(FrameDriver.StepUntil(() => GameManager.IsGameOver, 200));
        Assert.InRange(Time.time, 5f, 5.5f);
        Assert.Single(Enemies);
        Assert.True(FrameDriver.StepUntil(() => UI.UiStateMachine.currentState is GamingUIStateVictory, 100));
        Assert.InRange(Time.time, 8f, 8.5f);
    }

    [Fact]
    public void EndlessModeReplaysTheLastTwoMovesForwardFromTwoPositionsBack()
    {
        // LevelMode is static, so the finally block sets it back to Normal. Without that, Endless
        // would carry into later tests.
        GameManager.LevelMode = GameManager.GameMode.Endless;
        try
        {
            PlayLevel("MapLevel_1_1_0", "E-1-0");
            // Four points 2 apart on z replace the two set by PlayLevel. The first wave is
            // expected to start with the player at P2, z 2.
            Layout.PlayerControlPoints = new[] { Point("P1", 0, 0), Point("P2", 0, 2), Point("P3", 0, 4), Point("P4", 0, 6) };
            Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 200));
            Assert.Equal(0, WaveManager.Instance.CurrentWaveIndex);
            Assert.Equal(2f, Player.transform.position.z, 3);

            Shoot(Enemies[0]);
            // After the kill the player moves on to P4 at z 6. When the next wave's soldier
            // appears he is back at z 2, two positions behind, and the game is not over.
            Assert.True(FrameDriver.StepUntil(() => Player.transform.position.z > 5.9f, 200));
            Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1, 30));
            Assert.Equal(2f, Player.transform.position.z, 3);
            Assert.False(GameManager.IsGameOver);
        }
        finally
        {
            GameManager.LevelMode = GameManager.GameMode.Normal;
        }
    }

    [Fact]
    public void APresetSectionBegunInTheFirstWaveHoldsItsEnemiesUntilThePlayerMovesForward()
    {
        // Wave P-1-0 reaches index 1, yet no enemy appears for 15 steps. Its soldier spawns only
        // once index 2 has begun.
        PlayLevel("MapLevel_1_1_0", "P-1-0");
        Assert.True(FrameDriver.StepUntil(() => WaveManager.Instance.CurrentWaveIndex == 1, 30));
        FrameDriver.Step(15);
        Assert.Empty(Enemies);
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1, 60));
        Assert.Equal(2, WaveManager.Instance.CurrentWaveIndex);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void WinningTheLastLevelOfAChapterUnlocksTheNextChapterAndTheEliteSeries()
    {
        // Winning level 1-4 is expected to unlock 2-1 and 1-1-1 but leave 1-2-1 locked.
        PlayLevel("MapLevel_1_4_0", "1-2-0");
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        Shoot(Enemies[0]);
        Assert.True(FrameDriver.StepUntil(() => UI.UiStateMachine.currentState is GamingUIStateVictory, 5));

        Assert.False(MapLevel("MapLevel_2_1_0").Locked);
        Assert.False(MapLevel("MapLevel_1_1_1").Locked);
        Assert.True(MapLevel("MapLevel_1_2_1").Locked);
    }

    [Fact]
    public void AWaveManagerWithoutWaveSettingsRemovesItselfBeforeItsStart()
    {
        // Wave ID 9-9-0 is expected to have no settings. The test requires only five steps with no
        // exception.
        PlayLevel("MapLevel_1_1_0", "9-9-0");
        FrameDriver.Step(5);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AnEnemyThatThePoolLacksIsLoadedAndSpawnedAtItsPoint()
    {
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        // With the pool's prefabs cleared, the soldier has to be loaded through
        // GamingResourceManager at Enemies/Soldier. The two Same asserts show Load returns the
        // registered object as a GameObject or a Transform.
        var pool = PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY];
        var soldier = pool.prefabs["Soldier"];
        pool.prefabs.Clear();
        FrameDriver.AddResource("Enemies/Soldier", soldier.gameObject);
        Assert.Same(soldier.gameObject, GamingResourceManager.Load<GameObject>("Enemies/Soldier"));
        Assert.Same(soldier, GamingResourceManager.Load<Transform>("Enemies/Soldier"));

        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        Assert.Equal(new Vector3(-5f, 0f, 20f), Enemies[0].transform.position);
        // The spawned enemy gets attack point E1 while the prefab's component keeps null, so the
        // points are set on the instance and not on the prefab.
        Assert.Equal(new[] { "E1" }, ((EnemyComponet)Enemies[0].AiComponet).AttackPoints);
        Assert.Null(soldier.GetComponent<EnemyComponet>().AttackPoints);
    }

    [Fact]
    public void ThePlayersDeathLosesAndTheResultGivesExperienceOnly()
    {
        // A kill mission worth 25 coins, expected neither to pay nor to be marked done when the
        // player dies.
        var kill = Mission(MissionType.KillEnemy, 1, MissionReward.Type.Coin, null, 25);
        PlayLevel("MapLevel_1_1_0", "1-1-0", kill);
        uint cash = GameManager.PlayerCash, exp = GameManager.PlayerExp;
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 2 && Enemies.All(e => e.IsAlive), 60));
        Assert.Equal(200f, Player.MaxHP);
        Assert.Equal(100f, Player.MaxArmor);
        Shoot(Enemies[0]);

        // The other soldier's grenade goes off at the player's feet.
        var blast = ProjectileEffectManager.Instance.GetExplosion(PoolManager.Pools[GlobalKeys.POOL_WEAPON_EFFECTS].prefabs["Blast"].GetComponent<Explosion>(), Player.transform.position, Quaternion.identity);
        blast.causer = Enemies.First(e => e.IsAlive);
        blast.damage = 1000f;
        Assert.True(FrameDriver.StepUntil(() => UI.UiStateMachine.currentState is GamingUIStateLoose, 5));
        FrameDriver.Step(15);

        Assert.False(Player.IsAlive);
        Assert.True(GameManager.IsGameOver);
        Assert.Equal(1f, UI.Result.alpha);
        Assert.True(Result.TopL.activeSelf);
        Assert.True(Result.ButtonUpgrade.activeSelf);
        // On a loss the level reward is 0, but the page still shows and credits 6 exp. Cash, stars
        // and the next level's lock stay as they were.
        Assert.Equal("0", Result.LevelReward.text);
        Assert.Equal("6", Result.Exp.text);
        Assert.Equal(exp + 6, GameManager.PlayerExp);
        Assert.Equal(cash, GameManager.PlayerCash);
        Assert.Equal(0, GameManager.CurrentPlayingLevel.Stars);
        Assert.True(MapLevel("MapLevel_1_2_0").Locked);
        Assert.False(Result.Missions[0].gameObject.activeSelf);
        Assert.False(Result.Stars[0].gameObject.activeSelf);
        Assert.False(kill.IsDoneSelf("1-1-0"));

        // A failure shown on the page credits nothing either.
        Result.SetResultType(GameResultDefine.Failure);
        FrameDriver.Step();
        Assert.True(Result.TopFinish.activeSelf);
        Assert.Equal(cash, GameManager.PlayerCash);
        Assert.True(MapLevel("MapLevel_1_2_0").Locked);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void PausingStopsGameTimeUntilResumeAndTheMenuButtonLoadsTheMenu()
    {
        // The start scene has opened the menu before the level.
        var start = new GameObject("Initialize");
        start.AddComponent<GlobalSettingManager>();
        start.AddComponent<belranex.Actions.LoadManager>();
        FrameDriver.Step(3);
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        var gaming = GamingManager.Instance;
        FrameDriver.Step();

        // Pause must hold Time.time still over 30 steps and swap alpha from the Gaming group to
        // the Pause group. Resume swaps them back.
        gaming.Pause();
        float time = Time.time;
        FrameDriver.Step(30);
        Assert.Equal(time, Time.time);
        Assert.IsType<GamingUIStatePause>(UI.UiStateMachine.currentState);
        Assert.Equal(1f, UI.Pause.alpha);
        Assert.Equal(0f, UI.Gaming.alpha);

        gaming.Resume();
        FrameDriver.Step(15);
        Assert.True(Time.time > time);
        Assert.Equal(0f, UI.Pause.alpha);
        Assert.Equal(1f, UI.Gaming.alpha);

        var scenes = new List<string>();
        // Scene loads are recorded through the SceneLoaded event. The Menu button is expected to
        // load Loading and set Time.timeScale back to 1, even though the game was paused.
        FrameDriver.SceneLoaded += (scene, additive) => scenes.Add(scene);
        gaming.Pause();
        Child<MenuButton>(UI.Pause, "Menu").OnPointerClick();
        FrameDriver.Step(3);
        Assert.Contains("Loading", scenes);
        Assert.Equal(1f, Time.timeScale);

        // The next level's game time runs and its shots land.
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        Shoot(Enemies[0]);
        Assert.Empty(FrameDriver.Exceptions);
    }

    /// <summary>
    /// The aiming and HUD objects of the level scene: the lock, the manual and the auto tracking
    /// with its crosshair effect, the floating texts and the player's HP and armour bars.
    /// </summary>
    HUDText Hud(out UIMsgUGUISlider hp, out UIMsgUGUISlider armour)
    {
        // Builds the lock, manual tracking and auto tracking objects. The crosshair needs an
        // Effect particle child.
        SceneObject<FPSCameraLockTarget>("LockTarget");
        SceneObject<ManualTrackingEnemy>("ManualTracking");
        SceneObject<AutoTrackingEnemy>("AutoTracking", tracking =>
        {
            tracking.AutoTrackingCrosshair = Child<Transform>(tracking, "Crosshair").gameObject;
            Child<ParticleSystem>(tracking.AutoTrackingCrosshair.transform, "Effect");
        });
        // The loop leaves bar on its last message, the armour bar. The HP bar is then found as its
        // sibling by the GamingPlayerHP name.
        UIMsgUGUISlider bar = null;
        var texts = SceneObject<HUDManager>("HUD", hud =>
        {
            hud.DamageTextPrefab = Child<HUDText>(hud, "DamageText").transform;
            foreach (var msg in new[] { UIMsg.GamingPlayerHP, UIMsg.GamingPlayerArmor })
            {
                bar = Child<UIMsgUGUISlider>(hud, msg.ToString());
                bar.msg = msg;
                bar.slider = Child<Slider>(bar, "Slider");
                bar.text = Child<Text>(bar, "Text");
            }
        }).DamageTextPrefab.GetComponent<HUDText>();
        armour = bar;
        hp = bar.transform.parent.Find(UIMsg.GamingPlayerHP.ToString()).GetComponent<UIMsgUGUISlider>();
        return texts;
    }

    [Fact]
    public void LockingAimsTheShotsAndAutoTrackingHoldsAHeadLockInSlowMotionWithItsArrowForItsDuration()
    {
        PlayLevel("MapLevel_1_1_0", "1-1-0");
        UIMsgUGUISlider hp, armour;
        Hud(out hp, out armour);
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 2 && Enemies.All(e => e.IsAlive), 60));
        var right = Enemies.Single(e => e.transform.position.x > 0);

        // Aiming one unit right of the right soldier's body and calling Track locks onto that
        // body's position. A second Track with the lock on turns it off again.
        Camera.main.transform.LookAt(right.BodyPosition + Vector3.right);
        Object.FindObjectOfType<ManualTrackingEnemy>().Track();
        Assert.Equal(FPSCameraLockTarget.Type.Body, FPSCameraLockTarget.LockType);
        Assert.Equal(right.BodyPosition, FPSCameraLockTarget.LockPosition);

        // Looking away, the shots still go to the locked soldier.
        Camera.main.transform.LookAt(Vector3.back);
        PlayerController.Instance.OnFireButtonClickBegin();
        Assert.True(FrameDriver.StepUntil(() => right.CurrentHP < right.MaxHP, 30));
        PlayerController.Instance.OnFireButtonClickEnd();
        Object.FindObjectOfType<ManualTrackingEnemy>().Track();
        Assert.False(FPSCameraLockTarget.IsLocking);

        var tracking = AutoTrackingEnemy.Instance;
        // Track returns true when it starts. One step later time scale is 0.5, the crosshair is
        // shown, and the lock has moved to one enemy's head.
        Assert.True(tracking.Track());
        FrameDriver.Step();
        Assert.Equal(0.5f, TimeManager.TimeScale);
        Assert.True(tracking.AutoTrackingCrosshair.activeSelf);
        Assert.Equal(FPSCameraLockTarget.Type.Head, FPSCameraLockTarget.LockType);
        var target = Enemies.Single(e => FPSCameraLockTarget.LockPosition == e.HeadPosition);

        // The target's arrow points to it while it is off screen.
        var hint = PoolManager.Pools[GlobalKeys.POOL_UI_HUD].GetComponentsInChildren<UIFollowEnemy>().Single(icon => icon.Enemy == target).GetComponent<AutoTrackingHint>();
        Camera.main.transform.LookAt(Vector3.back);
        FrameDriver.Step(5);
        Assert.True(hint.arrow.enabled);
        Assert.Equal(Color.red, hint.arrow.color);
        // Behind the camera on its right, it is on the right of the HUD's screen.
        var hud = SceneObject<Camera>("HudCamera", c => { c.orthographic = true; c.orthographicSize = 320f; });
        hint.GetComponent<UIFollowEnemy>().uiCamera = hud;
        var camera = Camera.main.transform;
        camera.rotation = Quaternion.LookRotation(camera.position - target.HeadPosition) * Quaternion.Euler(0f, 30f, 0f);
        FrameDriver.Step(5);
        Assert.True(hint.arrow.enabled && hint.transform.localPosition.x > 0f);
        Camera.main.transform.LookAt(target.HeadPosition);
        FrameDriver.Step(5);
        Assert.False(hint.arrow.enabled);

        // Shots while it runs cost no rounds.
        int ammo = PlayerController.WeaponsCtrl.ActiveWeapon.Ammo;
        PlayerController.Instance.OnFireButtonClickBegin();
        FrameDriver.Step(10);
        PlayerController.Instance.OnFireButtonClickEnd();
        Assert.Equal(ammo, PlayerController.WeaponsCtrl.ActiveWeapon.Ammo);
        Assert.True(target.CurrentHP < target.MaxHP);

        // The run must end between one second under and two seconds over twice
        // AutoTrackingEnemy.duration in unscaled time. Afterwards time scale is back at 1 and the
        // crosshair and arrow are hidden.
        Assert.True(FrameDriver.StepUntil(() => !AutoTrackingEnemy.IsRunning, 400));
        Assert.InRange(Time.unscaledTime, AutoTrackingEnemy.duration * 2 - 1, AutoTrackingEnemy.duration * 2 + 2);
        Assert.Equal(1f, TimeManager.TimeScale);
        Assert.False(tracking.AutoTrackingCrosshair.activeSelf);
        Camera.main.transform.LookAt(Vector3.back);
        FrameDriver.Step(5);
        Assert.False(hint.arrow.enabled);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void TheHudShowsTheDamageOfTheShotsAndBarsOfHealthAndArmour()
    {
        PlayLevel("MapLevel_1_1_0", "1-2-0");
        UIMsgUGUISlider hp, armour;
        var texts = Hud(out hp, out armour);
        Assert.True(FrameDriver.StepUntil(() => Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        var soldier = Enemies[0];

        // The single damage text must equal MaxHP minus CurrentHP, and none is left after 40
        // steps.
        Camera.main.transform.LookAt(soldier.BodyPosition);
        PlayerController.Instance.OnFireButtonClickBegin();
        Assert.True(FrameDriver.StepUntil(() => soldier.CurrentHP < soldier.MaxHP, 30));
        PlayerController.Instance.OnFireButtonClickEnd();
        Assert.Equal((soldier.MaxHP - soldier.CurrentHP).ToString(), texts.Entries.Single().Text);
        FrameDriver.Step(40);
        Assert.Empty(texts.Entries);

        Assert.Equal(1f, hp.slider.value);
        var blast = ProjectileEffectManager.Instance.GetExplosion(PoolManager.Pools[GlobalKeys.POOL_WEAPON_EFFECTS].prefabs["Blast"].GetComponent<Explosion>(), Player.transform.position, Quaternion.identity);
        blast.causer = soldier;
        blast.damage = 150f;
        FrameDriver.Step(2);
        // Worked: 150 damage against 200 HP and 100 armour empties the armour and takes 50 from
        // HP. That leaves 150 of 200, a slider value of 0.75.
        Assert.Equal(0.75f, hp.slider.value);
        Assert.Equal("150/200", hp.text.text);
        Assert.Equal(0f, armour.slider.value);
        Assert.Equal("0/100", armour.text.text);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AShotBarrelRollingPastAnEnemyExplodesAndKillsIt()
    {
        PlayLevel("MapLevel_1_1_0", "1-3-0");
        // Registered under Barrel01 after PlayLevel and before any step. The test then waits for
        // wave 1-3-0 to bring a barrel and one soldier.
        var barrel = FrameDriver.CreatePrefab("Barrel01").AddComponent<BarrelController>();
        barrel.m_Explosion = PoolManager.Pools[GlobalKeys.POOL_WEAPON_EFFECTS].prefabs["Blast"].GetComponent<Explosion>();
        Child<HitZone>(barrel, "Body");
        PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].prefabs["Barrel01"] = barrel.transform;
        Assert.True(FrameDriver.StepUntil(() => Object.FindObjectOfType<BarrelController>() != null && Enemies.Count == 1 && Enemies[0].IsAlive, 30));
        var rolling = Object.FindObjectOfType<BarrelController>();
        var soldier = Enemies[0];
        FrameDriver.Step();
        // The barrel starts near x -5 and rolls toward positive x, its z rotation changing as it
        // goes.
        Assert.InRange(rolling.transform.position.x, -5f, -4.5f);
        var spin = rolling.transform.eulerAngles.z;

        Assert.True(FrameDriver.StepUntil(() => rolling.transform.position.x > 0f, 300));
        Assert.NotEqual(spin, rolling.transform.eulerAngles.z);
        Assert.True(soldier.IsAlive);
        // A shot 0.3 right of the barrel's centre must destroy it within ten steps. Time scale is
        // then 0.05, and the soldier dies within three steps while the player lives.
        Camera.main.transform.LookAt(rolling.transform.position + Vector3.right * 0.3f);
        PlayerController.Instance.OnFireButtonClickBegin();
        Assert.True(FrameDriver.StepUntil(() => rolling == null, 10));
        PlayerController.Instance.OnFireButtonClickEnd();
        Assert.Equal(0.05f, TimeManager.TimeScale);
        Assert.True(FrameDriver.StepUntil(() => !soldier.IsAlive, 3));
        Assert.True(Player.IsAlive);

        // Time scale must return to 1 when unscaled time is between 5 and 20 seconds.
        Assert.True(FrameDriver.StepUntil(() => TimeManager.TimeScale == 1f, 200));
        Assert.InRange(Time.unscaledTime, 5f, 20f);
        Assert.Empty(FrameDriver.Exceptions);
    }
}
