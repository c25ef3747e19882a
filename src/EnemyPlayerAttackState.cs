/*
 * Runs a whole attack for an enemy that plays like a player, without using the shared attack
 * state. begin picks a target or sends the agent to hide. update then aims the body, picks a
 * weapon once at the first firing window and fires a set number of shots. After that it counts
 * down _exitTime before returning to thinking. The pvpStrategy values on EnemyPlayerComponet scale
 * the preparation time, the sniper chance and the way the target is chosen.
 */
using Prime31.StateKit;
using UnityEngine;
using com.lanbenex;
using System.Collections.Generic;

public class EnemyPlayerAttackState : SKState<AgentAI>
{
    protected EnemyPlayerWeaponController _ewc;
    protected EnemyPlayerComponet _ec;

    protected com.lanbenex.Agent CurrentAttackTarget { get; private set; }

    #region Animation
    protected float attackProgress = 0f;
    #endregion

    #region Para

    private Vector3 attackPosition;
    private Vector3 attackDirection;

    private Quaternion lookRotation;
    #endregion

    #region Variable
    protected Animator _animator;

    protected float _nextAllowedFireTime;
    protected int _attackCount;

    /// <summary>
    /// Delay after the last shot before thinking; DoStartAttack sets it to AttackPreparation and a
    /// lost target sets it to zero.
    /// </summary>
    protected float _exitTime = 2f;

    /// <summary>
    /// False until this attack's weapon has been chosen; the first firing window only chooses the
    /// weapon, and the later windows shoot.
    /// </summary>
    bool changeWeaponEnd;

    protected bool CanExit { get; set; }
    #endregion

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

        _animator = _context.GetComponent<Animator>();
        _ewc = _context.GetComponent<EnemyPlayerWeaponController>();
        _ec = _context.GetComponent<EnemyPlayerComponet>();
    }

    /// <summary>
    /// Shots to fire with the chosen weapon: one for the sniper and the RPG, a random count for
    /// weapon 0.
    /// </summary>
    int bulletNumber = 1;

    public override void begin()
    {
        base.begin();

        if (!_context.IsAlive)
        {
            return;
        }

        DoDetermineAttack();

        CanExit = false;

        changeWeaponEnd = false;
    }

    protected com.lanbenex.Agent DoGetShootTarget()
    {
        List<com.lanbenex.Agent> candidateTargets = ((AgentEnemyPlayer)_context).FindAttackTargets();
        if (candidateTargets == null || candidateTargets.Count < 1)
        {
            return null;
        }

        // Smart level 1 picks a random candidate. Every other level picks the lowest CurrentHP and
        // keeps the earliest on a tie, because the comparison is strict: HP 50, 30, 30 selects the
        // second.
        if (_ec.pvpStrategy.SmartLevel == 1)
        {
            return candidateTargets[UnityEngine.Random.Range(0, candidateTargets.Count)];
        }
        else
        {
            com.lanbenex.Agent target = candidateTargets[0];
            for (int i = 1; i < candidateTargets.Count; ++i)
            {
                if (target.CurrentHP > candidateTargets[i].CurrentHP)
                {
                    target = candidateTargets[i];
                }
            }
            return target;
        }
    }

    private void DoDetermineAttack()
    {
        CurrentAttackTarget = DoGetShootTarget();

        if (CurrentAttackTarget == null)
        {
            _context.ChangeToAiHideState();
        }
        else
        {
            _animator.SetBool(GlobalKeys.ANIMATOR_HASH_STAND_UP, true);
            DoStartAttack();
        }
    }

    private void DoStartAttack()
    {
        // The first shot waits AttackPreparation scaled by PrepareTimePara, so 2 × 0.5 gives one
        // unit of GameTime after begin.
        _nextAllowedFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.AttackPreparation * _ec.pvpStrategy.PrepareTimePara;
        _exitTime = _context.AiComponet.AISetting.AttackPreparation;

        _animator.SetBool(GlobalKeys.ANIMATOR_HASH_SHOOT_ATTACK, true);
    }

    public override void end()
    {
        base.end();

        _attackCount = 0;
        _animator.SetBool(GlobalKeys.ANIMATOR_HASH_STAND_UP, false);
        _animator.SetBool(GlobalKeys.ANIMATOR_HASH_SHOOT_ATTACK, false);
        
        _context.AiComponet.StopForceFire();
    }

    public override void update(float deltaTime)
    {
        if (CurrentAttackTarget == null || CurrentAttackTarget.BodyPoint == null)
        {
            CanExit = true;
            _exitTime = 0f;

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

            lookRotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(attackDirection, Vector3.up));
            // Closes about two thirds of the remaining heading error on each update, turning only
            // about the up axis.
            _context.Transform.rotation = Quaternion.Lerp(_context.Transform.rotation, lookRotation, 0.67f);

            attackProgress = _context.Animator.GetFloat(GlobalKeys.ANIMATOR_HASH_ATTACK_PROGRESS);
            if (attackProgress > 0.9f && _nextAllowedFireTime < TimeManager.GameTime)
            {
                if (!changeWeaponEnd)//改变武器
                {  
                    //狙击枪概率
                    if (0.2f * _ec.pvpStrategy.SnipeRatePara > Random.Range(0f, 1f))
                    {
                        _ewc.ChangeWeapon(1);
                        _attackCount = 0;
                        // Each weapon choice pushes the first shot one unit of GameTime past the
                        // current fire time.
                        ++(_nextAllowedFireTime);
                        bulletNumber = 1;
                    }
                    else if (_ewc.RPGNumber > 0 && Random.Range(1, 9) == 1)
                    {
                        _ewc.RPGNumber -= 1;
                        _ewc.ChangeWeapon(2);
                        _attackCount = 0;
                        ++(_nextAllowedFireTime);
                        bulletNumber = 1;
                    }
                    else
                    {
                        _ewc.ChangeWeapon(0);
                        _attackCount = 0;
                        ++(_nextAllowedFireTime);
                        // The count is read after switching to weapon 0, and the upper bound is
                        // excluded: with a count of 12 the agent fires 5 to 11 shots.
                        bulletNumber = Random.Range(5, _ewc.CurrentAttackCount());
                    }
    
                    changeWeaponEnd = true;
                }
                else if (_attackCount < bulletNumber)//开火
                {
                    _context.AiComponet.StartForceFire(attackPosition);
                    _nextAllowedFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.CurrentAttackFrequency;
                    ++_attackCount;
                }
                else//退出
                {
                    _context.AiComponet.StopForceFire();
                    // Fire has stopped; from here _exitTime counts down the pause before thinking.
                    CanExit = true;
                }
            }
        }
    }
    #endregion

    protected void PrepareToExitThisStatus(float deltaTime)
    {
        // When _exitTime is zero, as set for a lost target, any positive deltaTime ends the state
        // on this call.
        _exitTime -= deltaTime;
        if (_exitTime <= 0)
        {
            DoChangeToThinkState();
        }
    }

    protected void DoChangeToThinkState()
    {
        _context.ChangeToAiThinkState();
    }
}
