/// <summary>
/// The ally slots; the value is the ally's IdxEquiped, 0 meaning not equipped.
/// </summary>
public enum AllySlot
{
    Null = 0,
    Left = 1,
    Right = 2
}
