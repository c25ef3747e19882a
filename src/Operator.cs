/// <summary>
/// The mobile operator of the SIM card; NONE when there is no SIM or it is not one of these.
/// </summary>
public enum Operator
{
    NONE,
    ChinaMobile,
    ChinaUnicom,
    ChinaTelecom
}
