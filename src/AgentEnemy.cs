using System;
using System.Collections.Generic;
using com.lanbenex;
using PathologicalGames;
using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// An enemy. Living enemies are listed in AgentEnemies by their GameObject; a dead one leaves the
/// list before OnEnemyDead is raised, and counts in EnemiesKilledCount, which a wave resets to -1
/// (no kill yet): the first kill makes it 1. A boss (with BossPartsStates) also runs the parts
/// machine.
/// </summary>
public class AgentEnemy : AgentAI
{
    /// <summary>
    /// Seconds that a dead enemy lies before it goes back to its pool.
    /// </summary>
    const float DespawnDelay = 3f;

    public static readonly Dictionary<GameObject, AgentEnemy> AgentEnemies = new Dictionary<GameObject, AgentEnemy>();

    public static int EnemiesKilledCount;

    public static int MarkedEnemiesKilledCount;

    /// <summary>
    /// While true, enemies hold their preset positions; an aggressive preset still attacks.
    /// </summary>
    public static bool IsPresetEnemy;

    public static bool IsAggressivePresetEnemy;

    public static int PresetEnemyNum;

    public static event Action<AgentEnemy> OnEnemyDead;

    public event Action AgentTakeDamageEvent;

    public Agent CurrentAttackTarget { get; set; }

    public BossPartsStates PartsStates { get; private set; }

    SKStateMachine<AgentEnemy> _partsStateMachine;

    Agent _lastAttacker;
    E_BodyPart _lastBodyPart;

    public AutoTrackingComponent ATC { get; private set; }

    public bool IsTakeDownNow
    {
        get { return StateMachine != null && StateMachine.currentState is EnemyTakeDownState; }
    }

    bool IsMarked
    {
        get
        {
            var setting = AiComponet.AISetting;
            return setting is EnemySetting ? ((EnemySetting)setting).Marked : setting is ZombieSetting && ((ZombieSetting)setting).Marked;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        PartsStates = GetComponent<BossPartsStates>();
        ATC = GetComponent<AutoTrackingComponent>();
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        AgentEnemies[gameObject] = this;
    }

    /// <summary>
    /// An enemy that goes with its level leaves the list too.
    /// </summary>
    void OnDestroy()
    {
        AgentEnemies.Remove(gameObject);
    }

    protected override void InitAiStateMachine()
    {
        StateMachine = new SKStateMachine<AgentAI>(this, new EnemyThinkingState());
        AddAttackState();
        StateMachine.addState(new AIMoveState());
        StateMachine.addState(new AIHideState());
        StateMachine.addState(new EnemyInjuredState());
        if (PartsStates)
        {
            StateMachine.addState(new EnemyTakeDownState());
            // The boss gets up when its take-down ends.
            StateMachine.onStateChanged += () =>
            {
                if (StateMachine.previousState is EnemyTakeDownState)
                {
                    PartsStates.ResumeFromTakeDown();
                }
            };
            _partsStateMachine = new SKStateMachine<AgentEnemy>(this, new BossPartStateControlThinking());
            _partsStateMachine.addState(new BossPartStateControlHPState());
            _partsStateMachine.addState(new BossPartStateControlTimeState());
        }
    }

    protected virtual void AddAttackState()
    {
        StateMachine.addState(new EnemyAttackState());
    }

    protected override void Update()
    {
        base.Update();
        if (_partsStateMachine != null && IsAlive)
        {
            _partsStateMachine.update(TimeManager.DeltaTime(true));
        }
    }

    public override void ChangeToAiThinkState()
    {
        StateMachine.changeState<EnemyThinkingState>();
    }

    public override void ChangeToAiAttackState()
    {
        StateMachine.changeState<EnemyAttackState>();
    }

    /// <summary>
    /// The hit reaction; a boss that is down stays down.
    /// </summary>
    protected virtual void ChangeToAiInjuredState()
    {
        if (!IsTakeDownNow)
        {
            IsInjured = true;
            // The last hit reaction ended with EndBeaten; this one plays until it ends too.
            if (Animator)
            {
                Animator.SetBool(GlobalKeys.ANIMATOR_HASH_END_BEATEN, false);
            }
            StateMachine.changeState<EnemyInjuredState>();
        }
    }

    /// <summary>
    /// The player and the living allies.
    /// </summary>
    public List<Agent> FindAttackTargets()
    {
        var targets = new List<Agent>();
        if (AgentPlayer.Player && AgentPlayer.Player.IsAlive)
        {
            targets.Add(AgentPlayer.Player);
        }
        if (AllyManager.Instance)
        {
            targets.AddRange(AllyManager.Instance.Allies.FindAll(ally => ally && ally.IsAlive));
        }
        return targets;
    }

    public override Agent FindAttackTarget()
    {
        var targets = FindAttackTargets();
        CurrentAttackTarget = targets.Count > 0 ? targets.GetRandomItem() : null;
        return CurrentAttackTarget;
    }

    protected override void TakeDamage(Agent inAttacker, float inDamage, Transform inHitTransform, Vector3 inImpulse, string inWeaponId, E_DamageType damageType, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
    {
        // A hit on the active weak spot of a boss takes it down.
        var zone = inHitTransform ? inHitTransform.GetComponent<BossHitZone>() : null;
        if (zone && zone.TakeDownOnDamage && PartsStates && PartsStates.isTakeDownDamageAblePart(zone) && !IsTakeDownNow)
        {
            PartsStates.TakeDown();
            StateMachine.changeState<EnemyTakeDownState>();
        }
        _lastAttacker = inAttacker;
        _lastBodyPart = bodyPart;
        // The player's hits and kills count for the level's missions.
        if (inAttacker is AgentPlayer && bodyPart == E_BodyPart.Head && IsAlive)
        {
            DataCollector.Collect(DataType.HeadshotEnemy, 1, DataOperate.Add);
        }
        base.TakeDamage(inAttacker, inDamage, inHitTransform, inImpulse, inWeaponId, damageType, bodyPart, bodyPartDestroyed);
    }

    protected override void OnAgentTakeDamage()
    {
        base.OnAgentTakeDamage();
        if (AgentTakeDamageEvent != null)
        {
            AgentTakeDamageEvent();
        }
        if (IsAlive && StateMachine != null)
        {
            ChangeToAiInjuredState();
        }
    }

    public override void OnAgentDead()
    {
        base.OnAgentDead();
        AiComponet.StopForceFire();
        if (Animator)
        {
            Animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_DYING);
        }
        if (WaveManager.Instance)
        {
            WaveManager.Instance.IsPlayerLastKill = _lastAttacker is AgentPlayer;
        }
        if (_lastAttacker is AgentPlayer)
        {
            DataCollector.Collect(DataType.KillEnemy, 1, DataOperate.Add);
            if (_lastBodyPart == E_BodyPart.Head)
            {
                DataCollector.Collect(DataType.HeadshotKillEnemy, 1, DataOperate.Add);
            }
        }
        AgentEnemies.Remove(gameObject);
        EnemiesKilledCount = Mathf.Max(EnemiesKilledCount, 0) + 1;
        if (IsMarked)
        {
            MarkedEnemiesKilledCount++;
        }
        if (OnEnemyDead != null)
        {
            OnEnemyDead(this);
        }
        PersistentCoroutine.Timer(DespawnDelay, () =>
        {
            if (this && PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].IsSpawned(transform))
            {
                PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].Despawn(transform);
            }
        }).Start();
    }

    /// <summary>
    /// The camera's last look at this enemy, then the action; the look takes no time, so the action
    /// runs at once.
    /// </summary>
    public void FocusOn(Action onFocused)
    {
        if (onFocused != null)
        {
            onFocused();
        }
    }

    public void ShowAutoTrack(bool show)
    {
        if (ATC)
        {
            ATC.ShowOrHide(show);
        }
    }
}
