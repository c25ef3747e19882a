namespace Lottery
{
    /// <summary>
    /// The prizes of the draw. The consumable ones carry the EName of their item.
    /// </summary>
    public enum LotteryType
    {
        Coin,
        Diamond,
        Power,
        Sweep,
        Decelerate,
        RPG,
        Drone,
        Tracking,
        Health,
        Weapon,
        Armor,
        Ally,
        Ally2
    }
}
