/*
 * Sets up an enemy's head pitch toward its attack target when the state is entered. It computes
 * the elevation angle between the flat direction and the direct direction to the target, signed
 * positive when the target is higher. Angles beyond 5 degrees set HEAD_ROTATE to 1 or -1 and
 * weight HeadLayer. On exit, HEAD_ROTATE resets to 0 unless a weapon change is under way.
 */
using UnityEngine;

public class HeadRotateBehaviour : StateMachineBehaviour
{
    AgentEnemy agentEnemy;
    EnemyWeaponController weaponCtrl;
    Vector3 targetPos;
    Vector3 currentPos;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        agentEnemy = animator.GetComponent<AgentEnemy>();

        if (agentEnemy != null && agentEnemy.CurrentAttackTarget != null)
        {
            targetPos = agentEnemy.CurrentAttackTarget.transform.position;
            currentPos = agentEnemy.transform.position;

            // Target position flattened to the enemy's height, giving the purely horizontal
            // direction.
            Vector3 verticalTargetPos = new Vector3(targetPos.x, currentPos.y, targetPos.z);
            Vector3 horizDir = verticalTargetPos - currentPos;
            Vector3 dir = targetPos - currentPos;

            // Vector3.Angle is unsigned, so the height comparison below supplies the sign.
            float angle = Vector3.Angle(horizDir, dir);

            float sign = currentPos.y < targetPos.y ? 1 : -1;
            float signedAngle = angle * sign;

            // Within ±5 degrees the head counts as level, and the layer weight is left as it was.
            if (signedAngle > 5)
            {
                animator.SetInteger(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, 1);
                // The weight is angle/90, capped at 0.5: 30° gives 0.33, and 45° or more gives
                // 0.5.
                float pitch = (float)(angle < 45 ? angle / 90 : 0.5);
                animator.SetLayerWeight(animator.GetLayerIndex(@"HeadLayer"), pitch);
            }
            else if (signedAngle < -5)
            {
                animator.SetInteger(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, -1);
                float pitch = (float)(angle < 45 ? angle / 90 : 0.5);
                animator.SetLayerWeight(animator.GetLayerIndex(@"HeadLayer"), pitch);
            }
            else
            {
                animator.SetInteger(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, 0);
            }
        }

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        weaponCtrl = animator.GetComponent<EnemyWeaponController>();
        // Keeps the head value during a weapon change so it carries into that state.
        if (weaponCtrl != null && weaponCtrl.IsChangeWeaponAnimationState)
        {
            // if change weapon, do nothing.
        }
        else
        {
            animator.SetInteger(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, 0);
        }
    }
}
