/// <summary>
/// An enemy's data: its AI setting and the control points it spawns at and moves through.
/// </summary>
public class EnemyComponet : AiComponet
{
    public string[] AttackPoints { get; set; }
}
