/// <summary>
/// The old map screen's mode numbers.
/// </summary>
public static class FSM_Enum
{
    public static class GameMode
    {
        public const int Infinity = 1;
    }
}
