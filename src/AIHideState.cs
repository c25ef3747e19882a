using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// Takes cover for HideDuration, then thinks again; preset enemies instead move (1 in 10) or
/// attack.
/// </summary>
public class AIHideState : SKState<AgentAI>
{
    protected float _endTime;

    public override void begin()
    {
        base.begin();

        _endTime = TimeManager.GameTime + _context.AiComponet.AISetting.HideDuration;
    }

    public override void reason()
    {
        base.reason();

        if (_endTime < TimeManager.GameTime)
        {
            if (!AgentEnemy.IsPresetEnemy || _context is AgentAlly)
            {
                _context.ChangeToAiThinkState();
            }
            else if (Random.Range(1, 11) == 1)
            {
                _context.ChangeToAiMoveState();
            }
            else
            {
                _context.ChangeToAiAttackState();
            }
        }
    }

    public override void update(float deltaTime)
    {
    }
}
