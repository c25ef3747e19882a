/*
 * Holds an injured war gear for AISetting.HideDuration, counting down with
 * TimeManager.DeltaTime(true), then switches to EnemyWarGearThinkingState.
 */
using Prime31.StateKit;

public class EnemyWarGearInjuredState : SKState<AgentAI>
{
    protected float _durationLeft;

    public override void onInitialized()
    {
        base.onInitialized();

    }

    public override void begin()
    {
        base.begin();

        // HideDuration serves here as the length of the injured pause.
        _durationLeft = _context.AiComponet.AISetting.HideDuration;
    }

    public override void end()
    {
        base.end();
    }

    public override void reason()
    {
        base.reason();

        if ((_durationLeft -= TimeManager.DeltaTime(true)) <= 0f)
        {
            _machine.changeState<EnemyWarGearThinkingState>();
        }
    }

    public override void update(float deltaTime)
    {
    }
}
