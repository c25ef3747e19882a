/*
 * Builds the AI state machine for a tank or helicopter enemy, starting in the thinking state. For
 * the helicopter type, it registers its transform as the wave manager's HelicopterInstance on
 * spawn. On death it clears that reference only if it still points to this object, so a later
 * helicopter's entry is kept.
 */
using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// A tank or a helicopter. A helicopter is the one that drops ropes for the troops it carries.
/// </summary>
public class AgentEnemyWarGear : AgentEnemy
{
    public enum WarGear
    {
        WarTank,
        MilitaryHelicopter,
    }

    public WarGear m_WarGearType;

    public Transform RelatedRope { get; set; }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        if (m_WarGearType == WarGear.MilitaryHelicopter && WaveEventManager.Instance)
        {
            WaveEventManager.Instance.HelicopterInstance = transform;
        }
    }

    protected override void InitAiStateMachine()
    {
        // Both attack states are added whatever m_WarGearType is, so one machine layout serves
        // either a tank or a helicopter.
        StateMachine = new SKStateMachine<AgentAI>(this, new EnemyWarGearThinkingState());
        StateMachine.addState(new EnemyTankAttackState());
        StateMachine.addState(new EnemyHelicopterAttackState());
        StateMachine.addState(new AIMoveState());
        StateMachine.addState(new EnemyWarGearInjuredState());
    }

    public override void ChangeToAiThinkState()
    {
        StateMachine.changeState<EnemyWarGearThinkingState>();
    }

    protected override void ChangeToAiInjuredState()
    {
        StateMachine.changeState<EnemyWarGearInjuredState>();
    }

    public override void OnAgentDead()
    {
        base.OnAgentDead();
        if (WaveEventManager.Instance && WaveEventManager.Instance.HelicopterInstance == transform)
        {
            WaveEventManager.Instance.HelicopterInstance = null;
        }
    }
}
