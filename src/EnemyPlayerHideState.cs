/*
 * Keeps the agent hidden for AISetting.HideDuration of GameTime, then picks the next state in
 * reason. update has no work because the decision is made only once the deadline passes.
 */
using Prime31.StateKit;
using UnityEngine;

public class EnemyPlayerHideState : SKState<AgentAI>
{
    #region Variable
    protected float _endTime;
    #endregion

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

    }

    public override void begin()
    {
        base.begin();

        _endTime = TimeManager.GameTime + _context.AiComponet.AISetting.HideDuration;
    }

    public override void end()
    {
        base.end();
    }

    public override void reason()
    {
        base.reason();

        if (_endTime < TimeManager.GameTime)
        {
            // Outside preset-enemy mode, and for allies in any mode, hiding always ends in
            // thinking. A preset enemy moves on a 1 in 10 roll (integers 1 to 10) and attacks
            // otherwise.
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
    #endregion
}
