using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// Walks the nav agent to the agent's current move target. The first check after entry is
/// skipped, while the path is still being set; on arrival the agent is told once and goes back to
/// thinking.
/// </summary>
public class AIMoveState : SKState<AgentAI>
{
    public bool NextFrame { get; set; }

    public bool CanCheckMoveCompleted { get; set; }

    public bool IsPathCompleted { get; private set; }

    public NavMeshAgent Agent { get; private set; }

    public override void onInitialized()
    {
        base.onInitialized();

        Agent = _context.NavMeshAgent;
    }

    public override void begin()
    {
        base.begin();

        NextFrame = true;
        CanCheckMoveCompleted = true;
        IsPathCompleted = false;
        Agent.enabled = true;
        Agent.SetDestination(_context.GetCurrentMoveTarget());
        if (_context.Animator)
        {
            _context.Animator.SetBool(GlobalKeys.ANIMATOR_HASH_RUN, true);
        }
    }

    public override void end()
    {
        base.end();

        if (_context.Animator)
        {
            _context.Animator.SetBool(GlobalKeys.ANIMATOR_HASH_RUN, false);
        }
    }

    public override void reason()
    {
        base.reason();

        if (NextFrame)
        {
            NextFrame = false;
        }
        else if (CanCheckMoveCompleted && !Agent.pathPending && Agent.remainingDistance <= Agent.stoppingDistance)
        {
            CanCheckMoveCompleted = false;
            DoPathCompleted();
        }
    }

    public override void update(float deltaTime)
    {
    }

    protected void DoPathCompleted()
    {
        IsPathCompleted = true;
        _context.OnMovePathComplete();
        _context.ChangeToAiThinkState();
    }
}
