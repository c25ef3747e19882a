/*
 * Replaces the enemy's state machine with versus-mode states and points every ChangeToAi* call at
 * them; each hit first uses up the armour left since the last spawn, and only the rest reaches the
 * base enemy's damage handling.
 */
using com.lanbenex;
using UnityEngine;

/// <summary>
/// The rival player in a base battle, run by the versus-mode states and its strategy. The armour
/// that the battle hands him (MaxArmor) takes damage before his health.
/// </summary>
public class AgentEnemyPlayer : AgentEnemy
{
    float _armorLost;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        // A pooled rival comes back with full armour.
        _armorLost = 0f;
    }

    protected override void InitAiStateMachine()
    {
        // Built without calling the base, so there is no take-down state or parts machine.
        StateMachine = new Prime31.StateKit.SKStateMachine<AgentAI>(this, new EnemyPlayerThinkingState());
        StateMachine.addState(new EnemyPlayerAttackState());
        StateMachine.addState(new EnemyPlayerHideState());
        StateMachine.addState(new AIMoveState());
        StateMachine.addState(new EnemyInjuredState());
    }

    protected override void TakeDamage(Agent inAttacker, float inDamage, Transform inHitTransform, Vector3 inImpulse, string inWeaponId, E_DamageType damageType, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
    {
        // Armour left is MaxArmor minus _armorLost, kept between 0 and the hit: with MaxArmor 50,
        // 40 lost and a 25 hit, 10 is absorbed and 15 passes on.
        float absorbed = Mathf.Clamp(((EnemyPlayerComponet)AiComponet).MaxArmor - _armorLost, 0f, inDamage);
        _armorLost += absorbed;
        base.TakeDamage(inAttacker, inDamage - absorbed, inHitTransform, inImpulse, inWeaponId, damageType, bodyPart, bodyPartDestroyed);
    }

    public override void ChangeToAiThinkState()
    {
        StateMachine.changeState<EnemyPlayerThinkingState>();
    }

    public override void ChangeToAiAttackState()
    {
        StateMachine.changeState<EnemyPlayerAttackState>();
    }

    public override void ChangeToAiHideState()
    {
        StateMachine.changeState<EnemyPlayerHideState>();
    }
}
