/// <summary>
/// How DataCollector.Collect applies a value to a counter.
/// </summary>
public enum DataOperate
{
    Add
}
