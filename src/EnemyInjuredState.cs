/*
 * Holds the agent in its injured reaction for one play of the clip, then returns it to thinking
 * and clears IsInjured. The countdown starts only once the animator is actually in the "beaten"
 * state.
 */
using com.lanbenex;
using Prime31.StateKit;
using UnityEngine;

public class EnemyInjuredState : AIInjuredState
{
    public override void begin()
    {
        base.begin();

        // Zero marks that the clip length has not been read yet; reason fills it in on the first
        // frame the beaten state is current.
        _durationLeft = 0f;

        _context.Animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_BEATEN);
    }

    public override void end()
    {
        // Guarded so that ending after the agent or its animator has been destroyed does nothing.
        if (_context && _context.Animator)
        {
            _context.Animator.SetBool(GlobalKeys.ANIMATOR_HASH_END_BEATEN, true);
        }
    }

    public override void reason()
    {
        base.reason();

        AnimatorStateInfo stateInfo = _context.Animator.GetCurrentAnimatorStateInfo(0);

        // Frames spent in the transition before the clip starts are not counted.
        if (!stateInfo.IsName("beaten"))
            return;

        if (_durationLeft > 0f)
        {
            _durationLeft -= TimeManager.DeltaTime(true);
            if (_durationLeft <= 0f)
            {
                _context.ChangeToAiThinkState();
                _context.IsInjured = false;
            }
        }
        else
        {
            // Reads the clip length once: a 1.5-second clip starts a 1.5 countdown that runs from
            // the next call.
            _durationLeft = _context.Animator.GetCurrentAnimatorStateInfo(0).length;
        }
    }

    public override void update(float deltaTime)
    {
    }
}
