using com.lanbenex;
using Prime31.StateKit;

/// <summary>
/// The base of the attack states: on entry it takes a target and stands up to shoot, with the
/// first shot allowed after AttackPreparation; the subclasses fire, then count ExitTime down and
/// go back to thinking. With no target it goes back to thinking at once.
/// </summary>
public abstract class AIAttackState : SKState<AgentAI>
{
    public Agent CurrentAttackTarget { get; private set; }

    protected float ExitTime { get; set; }

    protected float NextAllowedFireTime { get; set; }

    protected int AttackCount { get; set; }

    public override void begin()
    {
        base.begin();

        if (!_context.IsAlive)
        {
            return;
        }

        CurrentAttackTarget = _context.FindAttackTarget();
        if (CurrentAttackTarget == null)
        {
            _context.ChangeToAiThinkState();
            return;
        }

        NextAllowedFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.AttackPreparation;
        ExitTime = _context.AiComponet.AISetting.AttackPreparation;
        SetAttackPose(true);
    }

    public override void end()
    {
        base.end();

        AttackCount = 0;
        SetAttackPose(false);
        _context.AiComponet.StopForceFire();
    }

    /// <summary>
    /// Vehicles have no animator, and no pose.
    /// </summary>
    void SetAttackPose(bool attack)
    {
        if (_context.Animator)
        {
            _context.Animator.SetBool(GlobalKeys.ANIMATOR_HASH_STAND_UP, attack);
            _context.Animator.SetBool(GlobalKeys.ANIMATOR_HASH_SHOOT_ATTACK, attack);
        }
    }

    /// <summary>
    /// Counts the exit delay down by the frame delta, then returns to thinking.
    /// </summary>
    protected void PrepareToExitThisStatus(float deltaTime)
    {
        ExitTime -= deltaTime;
        if (ExitTime <= 0)
        {
            _context.ChangeToAiThinkState();
        }
    }
}
