/// <summary>
/// A wave: its spawns, spread over WaveSpawnDuration seconds, and the time after which it ends by
/// itself (0 or less: it ends by kills or events only).
/// </summary>
public class WaveModel
{
    public int WaveIndex;
    public int WaveLevel;
    public float WaveSpawnDuration;
    public float WaveEndDuration;
    public SpawnModel[] Spawns;
}
