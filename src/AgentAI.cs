using System.Collections;
using com.lanbenex;
using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// A character run by AI: each subclass builds its SKStateMachine in InitAiStateMachine, at Start,
/// and the machine is updated every frame while the agent is alive. The states change state
/// through the ChangeToAi*State methods, which each kind of agent points at its own states.
/// </summary>
public class AgentAI : Agent
{
    public SKStateMachine<AgentAI> StateMachine { get; protected set; }

    public AiComponet AiComponet { get; private set; }

    public NavMeshAgent NavMeshAgent { get; private set; }

    public Vector3 SpawnPoint { get; set; }

    /// <summary>
    /// The index of the attack point that the agent moves to next.
    /// </summary>
    public int CurrentMoveTargetIndex { get; set; }

    public GameObject GatheringItem { get; set; }

    public bool IsInjured { get; set; }

    /// <summary>
    /// A control point id that the agent moves to instead of its attack points; empty when none.
    /// </summary>
    public string SpecialPoint { get; set; }

    protected override void Awake()
    {
        base.Awake();
        AiComponet = GetComponent<AiComponet>();
        NavMeshAgent = GetComponent<NavMeshAgent>();
    }

    protected override void Start()
    {
        base.Start();
        InitAiStateMachine();
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        CurrentMoveTargetIndex = 0;
        IsInjured = false;
        // A pooled agent comes back thinking, whatever it was doing when it fell.
        if (StateMachine != null)
        {
            ChangeToAiThinkState();
        }
        StartCoroutine(SetUpFromSetting());
    }

    IEnumerator SetUpFromSetting()
    {
        // The spawner hands the AI setting over right after the spawn.
        yield return new WaitForEndOfFrame();
        var setting = AiComponet ? AiComponet.AISetting : null;
        if (setting != null)
        {
            MaxHP = setting.HP;
            CurrentHP = MaxHP;
            var weaponController = GetComponent<WeaponController>();
            if (weaponController && !string.IsNullOrEmpty(setting.WeaponID))
            {
                weaponController.InitWeapons(setting);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (StateMachine != null && IsAlive)
        {
            StateMachine.update(TimeManager.DeltaTime(true));
        }
    }

    /// <summary>
    /// A dead agent stays where it fell.
    /// </summary>
    public override void OnAgentDead()
    {
        base.OnAgentDead();
        NavMeshAgent.enabled = false;
    }

    protected virtual void InitAiStateMachine()
    {
    }

    /// <summary>
    /// The special point if one is set, else the current attack point of the AI component.
    /// </summary>
    public virtual Vector3 GetCurrentMoveTarget()
    {
        var enemyComponet = AiComponet as EnemyComponet;
        if (!string.IsNullOrEmpty(SpecialPoint))
        {
            return LevelManager.Instance.GetEnemyControlPoint(SpecialPoint).transform.position;
        }
        if (enemyComponet == null || enemyComponet.AttackPoints == null || enemyComponet.AttackPoints.Length == 0)
        {
            return SpawnPoint;
        }
        var index = Mathf.Clamp(CurrentMoveTargetIndex, 0, enemyComponet.AttackPoints.Length - 1);
        return LevelManager.Instance.GetEnemyControlPoint(enemyComponet.AttackPoints[index]).transform.position;
    }

    public virtual Agent FindAttackTarget()
    {
        return null;
    }

    public virtual void ChangeToAiThinkState()
    {
        StateMachine.changeState<AIThinkingState>();
    }

    public virtual void ChangeToAiMoveState()
    {
        StateMachine.changeState<AIMoveState>();
    }

    public virtual void ChangeToAiAttackState()
    {
    }

    public virtual void ChangeToAiHideState()
    {
        StateMachine.changeState<AIHideState>();
    }

    /// <summary>
    /// Called by the move state on arrival, before it goes back to thinking.
    /// </summary>
    public virtual void OnMovePathComplete()
    {
        CurrentMoveTargetIndex++;
    }
}
