/*
 * Each frame, reads the HEAD_ROTATE float as a signed head angle, writes it back, and weights
 * HeadLayer by its size over 90 degrees. On exit it resets HEAD_ROTATE to 0.
 */
using UnityEngine;

public class PlayerHeadRotateBehaviour : StateMachineBehaviour
{
    float _playerAngle;

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _playerAngle = animator.GetFloat(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE);

        if (_playerAngle > 0)
        {
            animator.SetFloat(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, _playerAngle);
            // Weight is angle/90 capped at 1: 45 gives 0.5, and 120 gives 1.
            float pitch = _playerAngle < 90 ? _playerAngle / 90 : 1;
            animator.SetLayerWeight(animator.GetLayerIndex(@"HeadLayer"), pitch);
        }
        else if (_playerAngle< 0)
        {
            animator.SetFloat(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, _playerAngle);
            // Dividing a negative angle by -90 gives a positive weight: -45 gives 0.5.
            float pitch = _playerAngle > -90 ? _playerAngle / -90 : 1;

            animator.SetLayerWeight(animator.GetLayerIndex(@"HeadLayer"), pitch);
        }
        else
        {
            // At exactly zero, the layer weight is left unchanged.
            animator.SetFloat(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, 0);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat(GlobalKeys.ANIMATOR_HASH_HEAD_ROTATE, 0);
    }
   
}
