namespace Lottery
{
    /// <summary>
    /// How a prize of the draw is shown.
    /// </summary>
    public enum RewardType
    {
        Coin,
        Diamond,
        Power,
        Item,
        Fragment
    }
}
