/*
 * Pauses the agent for 0.8 units of GameTime, then attacks if a random draw falls at or below
 * Aggressivity and moves otherwise.
 */
using Prime31.StateKit;
using UnityEngine;

public class EnemyThinkingState : SKState<AgentAI>
{
    #region Variable
    protected float _endThinkTime;
    #endregion

    #region Override
    //override
    public override void onInitialized()
    {
        base.onInitialized();

    }

    public override void begin()
    {
        base.begin();

        _endThinkTime = TimeManager.GameTime + 0.8f;
    }

    protected bool AttackAgain
    {
        get
        {
            float random = Random.Range(0f, 1f); 

            // An Aggressivity of 0.3 gives about a 30% chance of attacking.
            return (random <= _context.AiComponet.AISetting.Aggressivity);
        }
    }

    public override void end()
    {
        base.end();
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
    #endregion
}
