/// <summary>
/// The waves of a level, found by the level's WaveID.
/// </summary>
public class WavesSettings : Settings
{
    public WaveModel[] Waves;
}
