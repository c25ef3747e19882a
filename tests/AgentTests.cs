using System.Collections.Generic;
using System.Linq;
using com.lanbenex;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The characters of a level: each test spawns what an agent's prefab holds into a built level
/// (its control points, the pools, the player) and steps frames.
/// </summary>
public class AgentTests : EngineTest
{
    AgentPlayer Player;
    Projectile Bullet;

    /// <summary>
    /// The level scene: the pools, the control points (the allies' are named after the player's
    /// positions P1 and P2, "P1.1"), the sound manager, and the player with his body, as strong as
    /// his armour once the level has started.
    /// </summary>
    void Level(params GameObject[] points)
    {
        Bullet = FrameDriver.CreatePrefab("Bullet").AddComponent<Projectile>();
        Pool(GlobalKeys.POOL_WILL_DESTROY);
        Pool(GlobalKeys.POOL_SIMPLE_BULLETS);
        SceneObject<LevelManager>("LevelManager", l =>
        {
            l.EnemyControlPoints = points;
            l.AlliesControlPoints = points.Where(p => p.name.Contains(".")).ToArray();
            l.PlayerControlPoints = new[] { Point("P1", 0f, 0f), Point("P2", 0f, 8f) };
        });
        SceneObject<GamingSoundController>("Sounds", s => s.zombieMove = new[] { new AudioClip() });
        Player = SceneObject<AgentPlayer>("Player", p => p.BodyPoint = Body(p.transform, "Body"));
        FrameDriver.Step();
    }

    static void Pool(string name)
    {
        SceneObject<SpawnPool>(name);
    }

    static GameObject Point(string name, float x, float z)
    {
        var point = new GameObject(name);
        point.transform.position = new Vector3(x, 0f, z);
        return point;
    }

    /// <summary>
    /// A hit zone at the height of a body; an enemy's also blocks sight.
    /// </summary>
    static Transform Body(Transform owner, string name)
    {
        var body = new GameObject(name);
        body.transform.SetParent(owner, false);
        body.transform.localPosition = Vector3.up;
        body.layer = owner.gameObject.layer;
        body.AddComponent<HitZone>();
        if (body.layer == Layer.Enemy)
        {
            body.AddComponent<BoxCollider>();
        }
        return body.transform;
    }

    /// <summary>
    /// The animator controller of a character: idle, run (also its move while attacking), the
    /// stride and the jump over a link, shooting with its attack curve, throwing, the weapon
    /// change, the hit reaction, the boss's take-down, dying and revival.
    /// </summary>
    static RuntimeAnimatorController Controller()
    {
        var c = new RuntimeAnimatorController();
        var idle = c.AddState("idle");
        idle.behaviours.Add(new PatrolBehaviour());
        idle.behaviours.Add(new PresetBehaviour());
        var run = c.AddState("run");
        run.behaviours.Add(new RunBehaviour());
        run.behaviours.Add(new AttackBehaviour());
        var stride = c.AddState("strideOver");
        stride.curve = "StrideOverCurve";
        stride.behaviours.Add(new CurveBasedOffMeshLinkBehaviour());
        c.AddState("jump").behaviours.Add(new SpeedBasedOffMeshLinkBehaviour());
        var shoot = c.AddState("shoot");
        shoot.curve = "AttackProgress";
        shoot.length = 0.3f;
        shoot.behaviours.Add(new HeadRotateBehaviour());
        c.AddState("cast").curve = "AttackProgress";
        var change = c.AddState("changeWeapon");
        change.curve = "ChangeWeaponCurve";
        change.length = 0.5f;
        change.behaviours.Add(new ChangeWeaponBehaviour());
        c.AddState("beaten").length = 0.5f;
        c.AddState("takeDown");
        c.AddState("dying");
        c.AddTransition(null, "dying", "Dying");
        c.AddTransition(null, "beaten", "Beaten");
        c.AddTransition(null, "changeWeapon", "ChangeWeapon");
        c.AddTransition(null, "takeDown", "TakeDown");
        c.AddTransition("idle", "run", "Run");
        c.AddTransition("idle", "shoot", "ShootAttack");
        c.AddTransition("run", "idle", "Run", false);
        c.AddTransition("run", "strideOver", "StrideOver");
        c.AddTransition("strideOver", "run", "StrideOver", false);
        c.AddTransition("run", "jump", "Jump");
        c.AddTransition("jump", "run", "Jump", false);
        c.AddTransition("idle", "cast", "CastAttack");
        c.AddTransition("shoot", "idle", "ShootAttack", false);
        c.AddTransition("cast", "idle", null);
        c.AddTransition("changeWeapon", "idle", null);
        c.AddTransition("beaten", "idle", "EndBeaten");
        c.AddTransition("takeDown", "idle", "TakeDown", false);
        c.AddTransition("dying", "idle", "Revive");
        return c;
    }

    /// <summary>
    /// A character's prefab: the agent and its AI data, a nav agent, the animator (not a
    /// vehicle's), the body, and a weapon controller with the named guns.
    /// </summary>
    T Character<T, TAi, TWeapons>(string name, params string[] guns) where T : Agent where TAi : AiComponet where TWeapons : WeaponController
    {
        var go = FrameDriver.CreatePrefab(name);
        go.layer = typeof(AgentEnemy).IsAssignableFrom(typeof(T)) ? Layer.Enemy : 0;
        if (!typeof(AgentEnemyWarGear).IsAssignableFrom(typeof(T)))
        {
            go.AddComponent<Animator>().runtimeAnimatorController = Controller();
        }
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<TAi>();
        go.AddComponent<TWeapons>().Weapons = guns.Select(gun =>
        {
            var weapon = new GameObject(gun).AddComponent<WeaponFirearm>();
            weapon.transform.SetParent(go.transform, false);
            weapon.transform.localPosition = Vector3.up;
            weapon.Projectile = Bullet;
            return new WeaponController.WeaponItem { Weapon = weapon };
        }).ToArray();
        var agent = go.AddComponent<T>();
        agent.BodyPoint = Body(go.transform, "Body");
        return agent;
    }

    /// <summary>
    /// What the wave manager does: spawns the prefab at the first point and hands it the points and
    /// the AI record.
    /// </summary>
    static T Spawn<T>(T prefab, string aiKey, params string[] points) where T : AgentAI
    {
        var point = LevelManager.Instance.GetEnemyControlPoint(points[0]).transform;
        var agent = PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].Spawn(prefab.transform, point.position, point.rotation).GetComponent<T>();
        var ai = agent.GetComponent<EnemyComponet>();
        ai.AttackPoints = points;
        ai.AISetting = (AISetting)ItemsDataBase.Instance.GetAIData(aiKey);
        return agent;
    }

    /// <summary>
    /// A shot flies from the causer's body at the target's body or zone, as a gun fires it (the
    /// player's by default).
    /// </summary>
    void Shoot(Agent target, float damage = 30f, Agent causer = null, Transform zone = null)
    {
        causer = causer ?? Player;
        var at = (zone ?? target.BodyPoint).position;
        var shot = PoolManager.Pools[GlobalKeys.POOL_SIMPLE_BULLETS].Spawn(Bullet.transform, causer.BodyPosition, Quaternion.LookRotation(at - causer.BodyPosition)).GetComponent<Projectile>();
        shot.Causer = causer;
        shot.Damage = damage;
        FrameDriver.Step(5);
    }

    static bool In<TState>(AgentAI agent)
    {
        return agent.StateMachine != null && agent.StateMachine.currentState is TState;
    }

    static bool Playing(Agent agent, string state)
    {
        return agent.Animator.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    float PlayerHealth
    {
        get { return Player.CurrentHP + Player.CurrentArmor; }
    }

    [Fact]
    public void AnEnemyMovesToItsPointsAttacksInBurstsIsInjuredWhenHitAndDiesCounted()
    {
        Level(Point("E1", 0f, 20f), Point("E2", 2f, 12f));
        var prefab = Character<AgentEnemy, EnemyComponet, EnemyWeaponController>("Soldier", "Rifle", "Grenade");
        var dead = new List<AgentEnemy>();
        AgentEnemy.OnEnemyDead += dead.Add;
        AgentEnemy.EnemiesKilledCount = -1;
        var soldier = Spawn(prefab, "Enemy_101", "E1", "E2");
        var setting = (EnemySetting)soldier.AiComponet.AISetting;
        setting.Aggressivity = 0f;
        setting.WeaponID = "201,290";
        setting.AttackCounts = "3,1";

        // It thinks, then walks through its points: E1, where it stands, then E2.
        Assert.True(FrameDriver.StepUntil(() => soldier.CurrentMoveTargetIndex == 2, 300));
        Assert.Equal(new Vector3(2f, 0f, 12f), soldier.transform.position);
        Assert.Equal(100f, soldier.MaxHP);

        // Its rifle fires bursts of AttackCounts shots at the player, one each AttackFrequency;
        // then it changes to its grenade, which it throws, and back to its rifle, which it shoots.
        setting.Aggressivity = 1f;
        float health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => PlayerHealth < health, 200));
        float shot = health - PlayerHealth;
        Assert.True(Playing(soldier, "shoot"));
        FrameDriver.Step(Mathf.RoundToInt(1.5f * setting.AttackFrequency * 30));
        Assert.Equal(health - 2 * shot, PlayerHealth, 3);
        foreach (string played in new[] { "cast", "shoot" })
        {
            Assert.True(FrameDriver.StepUntil(() => Playing(soldier, "changeWeapon"), 200));
            Assert.True(FrameDriver.StepUntil(() => !Playing(soldier, "changeWeapon") && !Playing(soldier, "idle"), 30));
            Assert.True(Playing(soldier, played));
        }
        Assert.True(FrameDriver.StepUntil(() => In<EnemyThinkingState>(soldier), 200));
        Assert.Equal(health - 3 * shot - 40f, PlayerHealth, 3);

        // Each hit plays the beaten reaction; when it has played, the enemy thinks again.
        for (int hit = 1; hit <= 2; hit++)
        {
            Shoot(soldier);
            Assert.Equal(100f - 30f * hit, soldier.CurrentHP);
            Assert.True(soldier.IsInjured && In<EnemyInjuredState>(soldier) && Playing(soldier, "beaten"));
            Assert.True(FrameDriver.StepUntil(() => !soldier.IsInjured, 30));
            Assert.False(In<EnemyInjuredState>(soldier));
            FrameDriver.Step();
            Assert.False(Playing(soldier, "beaten"));
        }

        // It falls, is counted, and goes back to its pool; spawned again, it thinks anew.
        while (soldier.IsAlive)
        {
            Shoot(soldier);
        }
        Assert.True(Playing(soldier, "dying"));
        Assert.Equal(new[] { soldier }, dead);
        Assert.Equal(1, AgentEnemy.EnemiesKilledCount);
        Assert.DoesNotContain(soldier, AgentEnemy.AgentEnemies.Values);
        Assert.True(FrameDriver.StepUntil(() => !soldier.gameObject.activeSelf, 100));
        Assert.Same(soldier, Spawn(prefab, "Enemy_101", "E1", "E2"));
        FrameDriver.Step();
        Assert.True(soldier.IsAlive && In<EnemyThinkingState>(soldier) && Playing(soldier, "idle"));
        AgentEnemy.OnEnemyDead -= dead.Add;

        // Killed while it walks, it stays where it fell.
        soldier.AiComponet.AISetting.Aggressivity = 0f;
        Assert.True(FrameDriver.StepUntil(() => soldier.NavMeshAgent.velocity != Vector3.zero, 200));
        Shoot(soldier, 1000f);
        var fell = soldier.transform.position;
        FrameDriver.Step(30);
        Assert.Equal(fell, soldier.transform.position);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AnAllyAttacksAVisibleEnemyFollowsTheMoveForwardRevivesOnTheNextAndEndsSniperLevelsWhenAllFall()
    {
        Level(Point("E1", 10f, 20f), Point("P1.1", -3f, 2f), Point("P2.1", -3f, 8f));
        // The tutorial's ally moves to the right slot.
        var rifle = ItemsDataBase.Instance.GetAllyByID("Ally_01");
        ItemsDataBase.Instance.Equip(rifle, false, AllySlot.Null);
        ItemsDataBase.Instance.Equip(rifle, true, AllySlot.Right);
        FrameDriver.AddResource("Allies/Ally12", Character<AgentAlly, AllyComponent, WeaponController>("Ally12", "Rifle", "Rocket").gameObject);
        SceneObject<AllyManager>("AllyManager");
        var soldier = Spawn(Character<AgentEnemy, EnemyComponet, EnemyWeaponController>("Soldier"), "Enemy_101", "E1");
        soldier.AiComponet.AISetting.Aggressivity = 0f;
        FrameDriver.Step();
        var ally = AllyManager.Instance.Allies.Single();
        var setting = ally.AiComponet.AISetting;
        setting.Aggressivity = 1f;
        var wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.2f);
        wall.transform.position = new Vector3(3.5f, 1f, 11f);
        wall.transform.rotation = Quaternion.LookRotation(soldier.BodyPosition - ally.BodyPosition);

        // Behind the wall the enemy is not a target; in sight, the ally fires a burst at it.
        FrameDriver.Step(60);
        Assert.Null(ally.CurrentAttackTarget);
        Assert.Equal(100f, soldier.CurrentHP);
        wall.SetActive(false);
        Assert.True(FrameDriver.StepUntil(() => soldier.CurrentHP < 100f, 200));
        Assert.Same(soldier, ally.CurrentAttackTarget);
        Assert.True(FrameDriver.StepUntil(() => In<AIThinkingState>(ally), 300));
        Assert.Equal(100f - 3 * 12f, soldier.CurrentHP, 3);

        // The player's move forward heals it by 5% and sends it to its point at his next position.
        setting.Aggressivity = 0f;
        Shoot(ally, 100f, soldier);
        Assert.Equal(300f, ally.CurrentHP);
        PlayerPositionController.OurAgentCount = 0;
        Messenger.Broadcast("MoveForward", true);
        LevelManager.Instance.MovePlayerForward();
        Assert.Equal(320f, ally.CurrentHP);
        Assert.True(FrameDriver.StepUntil(() => PlayerPositionController.OurAgentCount == 1, 200));
        Assert.Equal(new Vector3(-3f, 0f, 8f), ally.transform.position);

        // In a sniper level the last ally's fall ends the game; the next advance revives it.
        var levelType = GameManager.LevelType;
        GameManager.LevelType = GameManager.GameType.Sniper;
        var dying = 0;
        Messenger.AddListener("AllyDying", () => dying++);
        Shoot(ally, 1000f, soldier);
        Assert.True(!ally.IsAlive && GameManager.IsGameOver && dying == 1 && Playing(ally, "dying"));
        Messenger.Broadcast("MoveForward", true);
        Messenger.Broadcast("MoveForward", true);
        Assert.True(FrameDriver.StepUntil(() => ally.IsAlive, 40));
        Assert.Equal(20f, ally.CurrentHP);
        Assert.True(FrameDriver.StepUntil(() => In<AIMoveState>(ally), 20));
        Assert.True(Playing(ally, "idle") || Playing(ally, "run"));
        GameManager.LevelType = levelType;
        GameManager.IsGameOver = false;
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void ARivalPlayerHidesAndAttacksWithRifleSniperOrRpgByItsStrategy()
    {
        Random.seed = 3;
        Level(Point("R1", 0f, 15f));
        Player.MaxHP = 1E6f;
        var rival = Spawn(Character<AgentEnemyPlayer, EnemyPlayerComponet, EnemyPlayerWeaponController>("Rival", "Rifle", "Sniper", "RPG"), "Enemy_301", "R1");
        var strategy = ((EnemyPlayerComponet)rival.AiComponet).pvpStrategy = new EnemyStrategy { AttackRatePara = 0f, HideRatePara = 10f, PrepareTimePara = 0f };
        var weapons = rival.GetComponent<EnemyPlayerWeaponController>();
        weapons.RPGNumber = 1;
        // What a base battle hands him: his sniper's damage, and his armour.
        weapons.weaponDamages = new Dictionary<string, float> { { "101", 77f } };
        ((EnemyPlayerComponet)rival.AiComponet).MaxArmor = 50f;
        var setting = rival.AiComponet.AISetting;
        setting.AttackFrequency = 0.1f;

        // Unwilling to attack and keen to hide, it hides for HideDuration, then thinks again.
        Assert.True(FrameDriver.StepUntil(() => In<EnemyPlayerHideState>(rival), 60));
        FrameDriver.Step(Mathf.RoundToInt(setting.HideDuration * 30) - 2);
        Assert.True(In<EnemyPlayerHideState>(rival));
        Assert.True(FrameDriver.StepUntil(() => In<EnemyPlayerThinkingState>(rival), 5));

        // A sniper's strategy fires one sniper shot, of the damage handed over.
        strategy.AttackRatePara = 10f;
        strategy.SnipeRatePara = 10f;
        float health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => In<EnemyPlayerAttackState>(rival), 60));
        Assert.True(FrameDriver.StepUntil(() => In<EnemyPlayerThinkingState>(rival), 200));
        Assert.Equal(1, weapons.CurrentWeaponIndex);
        Assert.Equal(health - 77f, PlayerHealth, 3);

        // Else it fires rifle bursts of five shots or more, and now and then one of its RPGs.
        strategy.SnipeRatePara = 0f;
        health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => In<EnemyPlayerAttackState>(rival), 60));
        Assert.True(FrameDriver.StepUntil(() => In<EnemyPlayerThinkingState>(rival), 1000));
        Assert.Equal(0, weapons.CurrentWeaponIndex);
        Assert.True(health - PlayerHealth >= 5 * 30f);
        Assert.True(FrameDriver.StepUntil(() => weapons.RPGNumber == 0, 6000));
        Assert.Equal(2, weapons.CurrentWeaponIndex);

        // His armour takes hits before his health; his ally's guns do the damage handed over too.
        Shoot(rival, 30f);
        Assert.Equal(1000f, rival.CurrentHP);
        Shoot(rival, 30f);
        Assert.Equal(990f, rival.CurrentHP);
        Shoot(rival, 1000f);
        var ally = Spawn(Character<AgentEnemy, EnemyComponet, EnemyAllyWeaponController>("Ally12_pvp", "Rifle"), "Enemy_101", "R1");
        ally.GetComponent<EnemyAllyWeaponController>().AllyDamage = new Dictionary<string, float> { { "201", 11f } };
        ally.AiComponet.AISetting.Aggressivity = 1f;
        health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => PlayerHealth < health, 200));
        Assert.Equal(health - 11f, PlayerHealth, 3);
        Assert.Empty(FrameDriver.Exceptions);
    }

    /// <summary>
    /// A vehicle with a rifle and a rocket (the record of two such guns), facing the player.
    /// </summary>
    AgentEnemyWarGear Vehicle(string name, AgentEnemyWarGear.WarGear type, string point)
    {
        var prefab = Character<AgentEnemyWarGear, EnemyComponet, EnemyWarGearWeaponController>(name, "PrimaryGun", "SecondaryRocket");
        prefab.m_WarGearType = type;
        var pedestal = new GameObject("Pedestal").transform;
        pedestal.SetParent(prefab.transform, false);
        prefab.GetComponent<EnemyWarGearWeaponController>().Pedestal = pedestal;
        var vehicle = Spawn(prefab, "Enemy_201", point);
        vehicle.transform.rotation = Quaternion.LookRotation(Vector3.back);
        vehicle.AiComponet.AISetting.AttackFrequency = 0.5f;
        return vehicle;
    }

    static float Yaw(Transform aimed, Vector3 at)
    {
        return Vector3.Angle(Vector3.ProjectOnPlane(aimed.forward, Vector3.up), Vector3.ProjectOnPlane(at - aimed.position, Vector3.up));
    }

    [Fact]
    public void VehiclesAimAndFireTheirWeaponsInTurnAndPauseWhenHit()
    {
        Level(Point("T1", 10f, 20f), Point("H1", -10f, 30f));
        var tank = Vehicle("Tank", AgentEnemyWarGear.WarGear.WarTank, "T1");
        var weapons = (EnemyWarGearWeaponController)tank.GetComponent<WeaponController>();
        tank.AiComponet.AISetting.Aggressivity = 1f;

        // The tank turns its pedestal to the player for its primary's burst, then its secondary
        // turns itself for its one rocket.
        float health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => In<EnemyTankAttackState>(tank), 60));
        Assert.False(tank.NavMeshAgent.enabled);
        Assert.True(FrameDriver.StepUntil(() => PlayerHealth < health, 300));
        Assert.True(Yaw(weapons.Pedestal, Player.BodyPosition) < 1f);
        Assert.True(FrameDriver.StepUntil(() => weapons.CurrentWeaponIndex == 1, 100));
        Assert.Equal(health - 3 * 12f, PlayerHealth, 3);
        Assert.True(FrameDriver.StepUntil(() => In<EnemyWarGearThinkingState>(tank), 300));
        Assert.Equal(health - 3 * 12f - 60f, PlayerHealth, 3);
        Assert.True(Yaw(weapons.Weapons[1].Weapon.transform, Player.BodyPosition) < 1f);

        // A hit pauses it for HideDuration.
        Shoot(tank);
        Assert.True(In<EnemyWarGearInjuredState>(tank));
        FrameDriver.Step(Mathf.RoundToInt(tank.AiComponet.AISetting.HideDuration * 30) - 10);
        Assert.True(In<EnemyWarGearInjuredState>(tank));
        Assert.True(FrameDriver.StepUntil(() => In<EnemyWarGearThinkingState>(tank), 15));

        // The helicopter turns itself to the player and fires each weapon's burst in turn.
        tank.AiComponet.AISetting.Aggressivity = 0f;
        var helicopter = Vehicle("Helicopter", AgentEnemyWarGear.WarGear.MilitaryHelicopter, "H1");
        helicopter.AiComponet.AISetting.Aggressivity = 1f;
        health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => In<EnemyHelicopterAttackState>(helicopter), 60));
        Assert.True(FrameDriver.StepUntil(() => In<EnemyWarGearThinkingState>(helicopter), 400));
        Assert.Equal(health - 3 * 12f - 60f, PlayerHealth, 3);
        Assert.True(Yaw(helicopter.transform, Player.BodyPosition) < 1f);

        // Hit while it turns, the tank stops turning for its pause.
        helicopter.AiComponet.AISetting.Aggressivity = 0f;
        tank.AiComponet.AISetting.Aggressivity = 1f;
        weapons.Pedestal.rotation = Quaternion.LookRotation(Vector3.back);
        Assert.True(FrameDriver.StepUntil(() => In<EnemyTankAttackState>(tank) && Yaw(weapons.Pedestal, Player.BodyPosition) < 25f, 200));
        Shoot(tank);
        float yaw = Yaw(weapons.Pedestal, Player.BodyPosition);
        FrameDriver.Step(10);
        Assert.Equal(yaw, Yaw(weapons.Pedestal, Player.BodyPosition), 3);

        // The helicopter whose target is gone leaves its attack at once.
        helicopter.AiComponet.AISetting.Aggressivity = 1f;
        Assert.True(FrameDriver.StepUntil(() => In<EnemyHelicopterAttackState>(helicopter), 200));
        Object.Destroy(Player.gameObject);
        Assert.True(FrameDriver.StepUntil(() => In<EnemyWarGearThinkingState>(helicopter), 3));
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AHostageHidesMovesThroughItsPointsPausesWhenHitAndLeaves()
    {
        Level(Point("H1", 0f, 20f), Point("H2", 4f, 16f), Point("H3", 4f, 10f), Point("E1", 10f, 20f));
        var soldier = Spawn(Character<AgentEnemy, EnemyComponet, EnemyWeaponController>("Soldier"), "Enemy_101", "E1");
        soldier.AiComponet.AISetting.Aggressivity = 0f;
        var hostage = Spawn(Character<AgentHostage, EnemyComponet, WeaponController>("Hostage"), "Ally_01", "H1", "H2", "H3");
        var setting = hostage.AiComponet.AISetting;
        setting.HideChance = 1f;

        Assert.True(FrameDriver.StepUntil(() => In<AIHideState>(hostage), 60));
        setting.HideChance = 0f;
        Assert.True(FrameDriver.StepUntil(() => hostage.CurrentMoveTargetIndex == 2, 300));
        Assert.Equal(new Vector3(4f, 0f, 16f), hostage.transform.position);

        // An enemy's shot stops it for HideDuration; then it goes on to its last point and leaves.
        Shoot(hostage, 10f, soldier);
        Assert.True(hostage.IsInjured && In<HostageInjuredState>(hostage));
        Assert.True(FrameDriver.StepUntil(() => In<HostageThinkingState>(hostage), 70));
        Assert.False(hostage.IsInjured);
        Assert.True(FrameDriver.StepUntil(() => hostage.CurrentMoveTargetIndex == 3, 300));
        Assert.Equal(new Vector3(4f, 0f, 10f), hostage.transform.position);
        Assert.True(FrameDriver.StepUntil(() => !hostage.gameObject.activeSelf, 60));
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AZombieChasesTheNearestSurvivorAndHoldsItDownUntilItFalls()
    {
        Level(Point("Z1", 0f, 30f), Point("Z2", 0f, 20f), Point("S1", 6f, 12f), Point("S2", -9f, 12f));
        var prefab = Character<AgentSurvivor, EnemyComponet, WeaponController>("Survivor");
        var survivor = Spawn(prefab, "Ally_01", "S1");
        Spawn(prefab, "Ally_01", "S2");
        var zombie = Spawn(Character<AgentEnemyZombie, EnemyComponet, EnemyWeaponController>("Zombie"), "Zombie_101", "Z1", "Z2");
        zombie.AiComponet.AISetting.Aggressivity = 0f;

        Assert.True(FrameDriver.StepUntil(() => In<SurvivorUnderAttackState>(survivor), 600));
        Assert.Same(survivor, zombie.CurrentAttackTarget);
        Assert.Equal(survivor.transform.position, zombie.transform.position);
        FrameDriver.Step();
        Assert.True(Playing(survivor, "dying"));

        // Aggressive, it attacks with no weapon to change to.
        zombie.AiComponet.AISetting.Aggressivity = 1f;
        Assert.True(FrameDriver.StepUntil(() => In<EnemyAttackState>(zombie), 60));
        Assert.True(FrameDriver.StepUntil(() => In<EnemyThinkingState>(zombie), 200));
        Assert.Empty(FrameDriver.Exceptions);

        while (zombie.IsAlive)
        {
            Shoot(zombie);
        }
        Assert.True(In<AIWakeUpState>(survivor));
        FrameDriver.Step();
        Assert.True(Playing(survivor, "idle"));
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AMoveAndAttackEnemyShootsThePlayerOnItsWay()
    {
        Level(Point("E1", 0f, 30f), Point("E2", 0f, 10f));
        var enemy = Spawn(Character<AgentEnemyMoveAttack, EnemyComponet, EnemyWeaponController>("Runner", "Rifle"), "Enemy_101", "E1", "E2");
        enemy.AiComponet.AISetting.Aggressivity = 0f;

        // On its way to E2 it fires at the player, and is Attacking while it does.
        Assert.True(FrameDriver.StepUntil(() => enemy.CurrentMoveTargetIndex == 1, 100));
        float health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => PlayerHealth < health, 200));
        Assert.True(In<AIMoveAndAttackState>(enemy) && enemy.NavMeshAgent.velocity != Vector3.zero);
        Assert.Equal(AttackStatusDefine.Attacking, ((AIMoveAndAttackState)enemy.StateMachine.currentState)._attackStatusDefine);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void ABossPartTakesExtraDamageAndTakesItDownAndPhasesChangeOnHealthOrTime()
    {
        Level(Point("B1", 0f, 20f));
        SceneObject<HUDManager>("HUD");
        var prefab = Character<AgentEnemy, EnemyComponet, EnemyWeaponController>("Boss");
        var head = new GameObject("Head").AddComponent<BossHitZone>();
        var arm = new GameObject("Arm").AddComponent<BossHitZone>();
        head.transform.SetParent(prefab.transform, false);
        head.transform.localPosition = new Vector3(0f, 2.2f, 0f);
        arm.transform.SetParent(prefab.transform, false);
        arm.transform.localPosition = new Vector3(1.2f, 1f, 0f);
        var parts = prefab.gameObject.AddComponent<BossPartsStates>();
        Set(parts, "partStateSequence", new[]
        {
            new BossPartsStates.PartState { randomPart = new[] { 1 }, nextStateConditionHP = 0.8f },
            new BossPartsStates.PartState { randomPart = new[] { 1 }, nextStateConditionHP = 0.5f, takeDownDuration = 2f },
            new BossPartsStates.PartState { randomPart = new[] { 2 }, nextStateConditionDuration = 3f },
            new BossPartsStates.PartState { randomPart = new int[0], nextStateConditionDuration = 1f },
            new BossPartsStates.PartState { randomPart = new[] { 1 } },
        });
        Set(parts, "partColliderMaterials", new[]
        {
            new BossPartsStates.PartColliderMaterial { part = 1, damageAbleParts = new[] { head }, highLightMaterialsIndex = new int[0] },
            new BossPartsStates.PartColliderMaterial { part = 2, damageAbleParts = new[] { arm }, highLightMaterialsIndex = new int[0] },
        });
        var boss = Spawn(prefab, "Enemy_301", "B1");
        boss.AiComponet.AISetting.Aggressivity = 0f;
        FrameDriver.Step(30);
        head = boss.GetComponentsInChildren<BossHitZone>()[0];
        arm = boss.GetComponentsInChildren<BossHitZone>()[1];
        Assert.True(head.TakeDownOnDamage);

        // The first phase's weak spot is lit from the start; at 80% health the next one lights up:
        // it takes double damage, and a hit there takes the boss down for the phase's take-down time.
        Shoot(boss, 200f);
        Assert.Equal(1, boss.PartsStates.CurrentStateSequenceIndex);
        Assert.True(head.TakeDownOnDamage);
        Shoot(boss, 30f, null, head.transform);
        Assert.Equal(740f, boss.CurrentHP);
        FrameDriver.Step();
        Assert.True(boss.IsTakeDownNow && Playing(boss, "takeDown"));
        FrameDriver.Step(50);
        Assert.True(boss.IsTakeDownNow);
        Assert.True(FrameDriver.StepUntil(() => In<EnemyThinkingState>(boss), 15));
        FrameDriver.Step();
        Assert.True(Playing(boss, "idle"));

        // At half health the next phase moves the weak spot to the arm; that phase ends after its
        // time, the next has none, and after its second the last one lights the head again.
        Shoot(boss, 300f);
        Assert.Equal(2, boss.PartsStates.CurrentStateSequenceIndex);
        Assert.True(arm.TakeDownOnDamage && !head.TakeDownOnDamage);
        Assert.Equal(new[] { 0.5f, 2f }, new[] { head.DamageModifier, arm.DamageModifier });
        FrameDriver.Step(80);
        Assert.Equal(2, boss.PartsStates.CurrentStateSequenceIndex);
        Assert.True(FrameDriver.StepUntil(() => boss.PartsStates.CurrentStateSequenceIndex == 3, 20));
        Assert.Equal(new[] { 0.5f, 0.5f }, new[] { head.DamageModifier, arm.DamageModifier });
        Assert.True(FrameDriver.StepUntil(() => boss.PartsStates.CurrentStateSequenceIndex == 4, 40));
        Assert.Equal(new[] { 2f, 0.5f }, new[] { head.DamageModifier, arm.DamageModifier });
        Assert.Empty(FrameDriver.Exceptions);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static OffMeshLink Link(string area, Vector3 start, Vector3 end)
    {
        var link = new GameObject(area).AddComponent<OffMeshLink>();
        link.startTransform = new GameObject("Start").transform;
        link.startTransform.position = start;
        link.endTransform = new GameObject("End").transform;
        link.endTransform.position = end;
        link.area = NavMesh.GetAreaFromName(area);
        return link;
    }

    [Fact]
    public void AnAgentIsCarriedAcrossOffMeshLinksByItsAnimationAndCompletesThem()
    {
        Level(Point("E1", 0f, 30f), Point("E2", 0f, 0f));
        Link("StrideOver", new Vector3(0f, 0f, 22f), new Vector3(0f, 0f, 19f));
        Link("Jump", new Vector3(0f, 0f, 10f), new Vector3(0f, 2f, 6f));
        var soldier = Spawn(Character<AgentEnemy, EnemyComponet, EnemyWeaponController>("Soldier"), "Enemy_101", "E1", "E2");
        soldier.AiComponet.AISetting.Aggressivity = 0f;
        var nav = soldier.NavMeshAgent;

        // The stride follows its clip's curve, with an arc over the obstacle.
        Assert.True(FrameDriver.StepUntil(() => nav.isOnOffMeshLink, 300));
        Assert.Equal(22f, soldier.transform.position.z, 3);
        float top = 0f;
        Assert.True(FrameDriver.StepUntil(() => (top = Mathf.Max(top, soldier.transform.position.y)) > 0f && !nav.isOnOffMeshLink, 60));
        Assert.True(top > 1f);
        Assert.Equal(19f, soldier.transform.position.z, 0);
        FrameDriver.Step();
        Assert.True(Playing(soldier, "run"));

        // The jump takes the link's length at the enemy's rush speed, and lands on the far end.
        Assert.True(FrameDriver.StepUntil(() => nav.isOnOffMeshLink, 300));
        Assert.True(FrameDriver.StepUntil(() => Playing(soldier, "jump"), 3));
        int frames = 0;
        Assert.True(FrameDriver.StepUntil(() => frames++ >= 0 && !nav.isOnOffMeshLink, 60));
        Assert.InRange(frames - Mathf.Sqrt(20f) / soldier.AiComponet.AISetting.RushSpeed * 30f, 0f, 2f);
        Assert.Equal(6f, soldier.transform.position.z, 0);
        Assert.True(FrameDriver.StepUntil(() => soldier.CurrentMoveTargetIndex == 2, 300));
        Assert.True(soldier.transform.position == Vector3.zero);
        Assert.Empty(FrameDriver.Exceptions);
    }

    [Fact]
    public void AMeleeEnemyRunsThroughItsPointsBeforeItsCloseCombatBlowOneAtATime()
    {
        Level(Point("M1", 0f, 20f), Point("M2", 0f, 2f), Point("M3", 3f, 20f));
        SceneObject<CloseCombatController>("CloseCombat");
        var prefab = Character<AgentEnemyMelee, EnemyComponet, EnemyWeaponController>("Melee", "Knife");
        var melee = Spawn(prefab, "Enemy_101", "M1", "M2");
        var other = Spawn(prefab, "Enemy_101", "M3");
        melee.AiComponet.AISetting.Aggressivity = 1f;

        // Out of reach it runs on instead of attacking; at its last point it starts the sequence,
        // and its blow lands on the player near the end of the swing.
        Assert.True(FrameDriver.StepUntil(() => In<AIMoveState>(melee), 60));
        Assert.True(FrameDriver.StepUntil(() => melee.startCloseCombat, 600));
        Assert.Equal(2, melee.CurrentMoveTargetIndex);
        Assert.True(other.CurrentMoveTargetIndex >= 1 && !CloseCombatController.Instance.ShowCloseCombat(other));
        float health = PlayerHealth;
        Assert.True(FrameDriver.StepUntil(() => melee.doCloseCombat, 60));
        Assert.True(FrameDriver.StepUntil(() => PlayerHealth < health, 10));
        Assert.True(CloseCombatController.Instance.ShowCloseCombat(other));
        Assert.Empty(FrameDriver.Exceptions);
    }
}
