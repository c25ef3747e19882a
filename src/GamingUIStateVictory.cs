/// <summary>
/// The result page after a win.
/// </summary>
public class GamingUIStateVictory : GamingUIStateResult
{
}
