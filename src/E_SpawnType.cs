/// <summary>
/// What a wave's spawn entry starts: an AI from the AI data, or a scripted event.
/// </summary>
public enum E_SpawnType
{
    AI,
    Event,
}
