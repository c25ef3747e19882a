/// <summary>
/// The result page after a defeat.
/// </summary>
public class GamingUIStateLoose : GamingUIStateResult
{
}
