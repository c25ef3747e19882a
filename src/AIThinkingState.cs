using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// A pause of 0.8 s, then an attack with Aggressivity probability, otherwise a move.
/// </summary>
public class AIThinkingState : SKState<AgentAI>
{
    protected float _endThinkTime;

    public override void begin()
    {
        base.begin();

        _endThinkTime = TimeManager.GameTime + 0.8f;
    }

    protected bool AttackAgain
    {
        get { return Random.Range(0f, 1f) <= _context.AiComponet.AISetting.Aggressivity; }
    }

    public override void reason()
    {
        base.reason();

        if (_endThinkTime < TimeManager.GameTime)
        {
            if (AttackAgain)
            {
                _context.ChangeToAiAttackState();
            }
            else
            {
                _context.ChangeToAiMoveState();
            }
        }
    }

    public override void update(float deltaTime)
    {
    }
}
