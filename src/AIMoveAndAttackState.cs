/// <summary>
/// A move during which the agent may shoot; while it shoots, an off-mesh link only raises
/// _isOnOffMeshLink instead of playing the link's animation.
/// </summary>
public class AIMoveAndAttackState : AIMoveState
{
    public bool _isOnOffMeshLink;

    public AttackStatusDefine _attackStatusDefine;
}
