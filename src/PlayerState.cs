/// <summary>
/// The player's stance.
/// </summary>
public enum PlayerState
{
    StandUp,
    Crouch,
}
