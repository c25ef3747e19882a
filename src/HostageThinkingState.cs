/*
 * Pauses the hostage for AttackPreparation, then either continues along its attack points or
 * leaves. While points remain, it hides with HideChance or moves on otherwise.
 */
using Prime31.StateKit;

public class HostageThinkingState : SKState<AgentAI>
{
    #region Variable
    protected float _endThinkTime;

    EnemyComponet _enemyComponet;
    #endregion

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

        // AttackPoints is read through this cast, so the AI component must be an EnemyComponet.
        _enemyComponet = _context.AiComponet as EnemyComponet;
    }

    public override void begin()
    {
        base.begin();

        _endThinkTime = TimeManager.GameTime + _context.AiComponet.AISetting.AttackPreparation;
    }

    protected bool IsHide
    {
        get
        {
            float random = UnityEngine.Random.Range(0f, 1f);

            return (random <= _context.AiComponet.AISetting.HideChance);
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
            // An index below the number of attack points means points remain. With none left, the
            // hostage leaves through OnAgentLeave.
            if (_context.CurrentMoveTargetIndex < _enemyComponet.AttackPoints.Length)
            {
                if (IsHide)
                {
                    _context.ChangeToAiHideState();
                }
                else
                {
                    _context.ChangeToAiMoveState();
                }
            }
            else
            {
                (_context as AgentHostage).OnAgentLeave();
            }
        }
    }

    public override void update(float deltaTime)
    {
    }
    #endregion
}
