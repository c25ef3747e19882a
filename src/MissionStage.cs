/// <summary>
/// The stage a main mission has reached and the progress counted towards it.
/// </summary>
public class MissionStage
{
    public int Stage { get; set; }
    public int Value { get; set; }
}
