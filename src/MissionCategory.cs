/// <summary>
/// A mission of one game (its progress is kept per level) or of the whole play time.
/// </summary>
public enum MissionCategory
{
    OneGame,
    Total
}
