using com.lanbenex;

/// <summary>
/// A move during which the agent shoots at the target it takes on entry, the first shot after
/// AttackPreparation and one each attack frequency after, and is Attacking while it does; while it
/// shoots, an off-mesh link only raises _isOnOffMeshLink instead of playing the link's animation,
/// so it holds its fire until it is across.
/// </summary>
public class AIMoveAndAttackState : AIMoveState
{
    public bool _isOnOffMeshLink;

    public AttackStatusDefine _attackStatusDefine;

    Agent _target;

    float _nextFireTime;

    public override void begin()
    {
        base.begin();

        _target = _context.FindAttackTarget();
        _nextFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.AttackPreparation;
    }

    public override void end()
    {
        base.end();

        _attackStatusDefine = AttackStatusDefine.None;
        _context.AiComponet.StopForceFire();
    }

    public override void update(float deltaTime)
    {
        bool attacking = _target != null && _target.IsAlive && !_isOnOffMeshLink;
        _attackStatusDefine = attacking ? AttackStatusDefine.Attacking : AttackStatusDefine.None;
        if (attacking && _nextFireTime < TimeManager.GameTime)
        {
            _context.AiComponet.StartForceFire(_target.BodyPosition);
            _nextFireTime = TimeManager.GameTime + _context.AiComponet.AISetting.CurrentAttackFrequency;
        }
    }
}
