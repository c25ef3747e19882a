/// <summary>
/// A survivor that zombies chase.
/// </summary>
public class AgentSurvivor : AgentAI
{
}
