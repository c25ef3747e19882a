/// <summary>
/// The PVP rules.
/// </summary>
public class PVPRulesPopPage : BaseViewPage
{
}
