namespace belranex.UI
{
    /// <summary>
    /// The kind of treasure box a reward opens.
    /// </summary>
    public enum TreasureBoxType
    {
        Undefined
    }
}
