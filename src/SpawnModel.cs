/// <summary>
/// One spawn of a wave. An AI spawn's ID is "aiKey[.specialPoint]"; an event spawn's ID is
/// "prefix.EventName[.param]". Points are control point ids; a Level of 0 or less takes the wave's.
/// </summary>
public class SpawnModel
{
    public string ID;
    public E_SpawnType Type;
    public string[] Points;
    public int Level;
    public int Mark;
    public int Index;
    public int WaveLevel;
}
