/// <summary>
/// The base menu: the player's bases and the search for a base to attack.
/// </summary>
public class JidiViewPage : BasePrimaryViewPage
{
}
