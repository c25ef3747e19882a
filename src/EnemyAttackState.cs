/*
 * Runs a ranged enemy's attack on top of the shared attack state. Each update turns the agent
 * toward the target's body point. Once the attack animation passes 90% and the fire cooldown has
 * passed, it fires the current weapon's quota of shots and then switches weapons. After the quota
 * of the last weapon it marks the state for exit. The subclasses reuse _ewc, CanExit and the
 * aiming fields set here.
 */
using com.lanbenex;
using Prime31.StateKit;
using UnityEngine;

public class EnemyAttackState : AIAttackState
{
    /// <summary>
    /// Cast with as, so this is null when the WeaponController found is of another type; the
    /// war-gear subclasses test it before casting further.
    /// </summary>
    protected EnemyWeaponController _ewc;

    #region Animation
    protected float attackProgress = 0f;
    #endregion

    #region Utility
    protected Vector3 attackPosition;
    protected Vector3 attackDirection;

    protected Quaternion lookRotation;
    #endregion

    /// <summary>
    /// Set once the last weapon has used its quota or the target is gone; after that, update only
    /// runs the exit countdown.
    /// </summary>
    protected bool CanExit { get; set; }

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

        _ewc = _context.GetComponent<WeaponController>() as EnemyWeaponController;
    }

    public override void begin()
    {
        base.begin();

        CanExit = false;
    }

    public override void update(float deltaTime)
    {
        if (CurrentAttackTarget == null || CurrentAttackTarget.BodyPoint == null)
        {
            CanExit = true;
            ExitTime = 0f;

            PrepareToExitThisStatus(deltaTime);
            return;
        }

        if (CanExit)
        {
            PrepareToExitThisStatus(deltaTime);
        }
        else
        {
            attackPosition = CurrentAttackTarget.BodyPoint.position;
            attackDirection = attackPosition - _context.Transform.position;

            // ProjectOnPlane drops the vertical part of the direction, so the body only turns
            // about the up axis; a target above the agent gives the same heading as one level with
            // it.
            lookRotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(attackDirection, Vector3.up));
            // Each update closes about two thirds of the remaining turn, so a 90° error shrinks to
            // roughly 30° and then 10° over the next two updates.
            _context.Transform.rotation = Quaternion.Lerp(_context.Transform.rotation, lookRotation, 0.67f);

            attackProgress = _context.Animator.GetFloat(GlobalKeys.ANIMATOR_HASH_ATTACK_PROGRESS);
            // Both gates must pass: the animation has nearly reached its firing point and the
            // cooldown set by the previous shot has run out.
            if (attackProgress > 0.9f && NextAllowedFireTime < TimeManager.GameTime)
            {
                // The quota comes from the current weapon, so after ChangeWeapon the count is
                // compared against the new weapon's own number.
                if (AttackCount < _ewc.CurrentAttackCount())
                {
                    _context.AiComponet.StartForceFire(attackPosition);
                    NextAllowedFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.CurrentAttackFrequency;
                    ++(AttackCount);
                }
                else
                {
                    _context.AiComponet.StopForceFire();
                    if (!CanExit)
                    {
                        if (_ewc.IsLastWeapon())
                        {
                            _ewc.ChangeWeapon();
                            CanExit = true;
                        }
                        else
                        {
                            _ewc.ChangeWeapon();
                            AttackCount = 0;
                            // The last shot set the fire time to its cooldown; adding one unit of
                            // GameTime gives a short pause before the new weapon's first shot.
                            ++(NextAllowedFireTime);
                        }
                    }
                }
            }
        }
    }
    #endregion
}
