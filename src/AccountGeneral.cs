/// <summary>
/// The player's account in a server group: name, level and stamina as the game server keeps them.
/// </summary>
public class AccountGeneral
{
    public uint groupId { get; set; }
    public uint playerId { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public int actions { get; set; }
    public int apRecoverTimePoint { get; set; }
}
