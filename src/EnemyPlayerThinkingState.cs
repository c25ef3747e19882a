/*
 * Pauses the agent for 0.8 units of GameTime, then chooses between attacking, hiding and moving.
 * Each chance is scaled by the pvpStrategy factors on EnemyPlayerComponet.
 */
using Prime31.StateKit;
using UnityEngine;

public class EnemyPlayerThinkingState : SKState<AgentAI>
{
    #region Variable
    protected float _endThinkTime;
    protected EnemyPlayerComponet _ec;
    #endregion

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

        _ec = _context.GetComponent<EnemyPlayerComponet>();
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
            // A new number is drawn on every read, so reason reads the property once for each
            // decision.
            float random = Random.Range(0f, 1f); 

            return (random <= _context.AiComponet.AISetting.Aggressivity*_ec.pvpStrategy.AttackRatePara);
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
            else if (_context.AiComponet.AISetting.HideChance*_ec.pvpStrategy.HideRatePara > Random.Range(0f, 1f))
            {
                _context.ChangeToAiHideState();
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
