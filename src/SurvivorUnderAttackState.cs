/*
 * Plays the dying animation when a survivor enters this state and the revive animation when it
 * leaves. Nothing here ends the state, so another caller must change it.
 */
using Prime31.StateKit;
using UnityEngine;

public class SurvivorUnderAttackState : SKState<AgentAI>
{
    protected Animator _animator;

    //override
    public override void onInitialized()
    {
        base.onInitialized();

        _animator = _context.GetComponent<Animator>();
    }

    public override void begin()
    {
        base.begin();

        _animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_DYING);
    }

    public override void end()
    {
        base.end();

        _animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_REVIVE);
    }

    public override void reason()
    {
        base.reason();
    }

    public override void update(float deltaTime)
    {
    }
}
