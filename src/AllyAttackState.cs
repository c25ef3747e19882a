using UnityEngine;

/// <summary>
/// An ally's attack: it turns to its target and fires one burst of the current weapon's attack
/// count, one shot per CurrentAttackFrequency, then leaves after ExitTime.
/// </summary>
public class AllyAttackState : AIAttackState
{
    WeaponController _wc;

    public override void onInitialized()
    {
        base.onInitialized();

        _wc = _context.GetComponent<WeaponController>();
    }

    public override void update(float deltaTime)
    {
        if (CurrentAttackTarget == null || !CurrentAttackTarget.IsAlive)
        {
            ExitTime = 0f;
            PrepareToExitThisStatus(deltaTime);
            return;
        }
        if (AttackCount >= _wc.CurrentAttackCount())
        {
            _context.AiComponet.StopForceFire();
            PrepareToExitThisStatus(deltaTime);
            return;
        }

        var attackPosition = CurrentAttackTarget.BodyPosition;
        var lookRotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(attackPosition - _context.Transform.position, Vector3.up));
        _context.Transform.rotation = Quaternion.Lerp(_context.Transform.rotation, lookRotation, 0.67f);

        if (_context.Animator.GetFloat(GlobalKeys.ANIMATOR_HASH_ATTACK_PROGRESS) > 0.9f && NextAllowedFireTime < TimeManager.GameTime)
        {
            _context.AiComponet.StartForceFire(attackPosition);
            NextAllowedFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.CurrentAttackFrequency;
            ++AttackCount;
        }
    }
}
