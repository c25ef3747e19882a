/// <summary>
/// The result of a battle against another player's base, sent to the game server as JSON.
/// </summary>
public class JidiUploadModel
{
    /// <summary>The base attacked.</summary>
    public uint jidiId { get; set; }

    /// <summary>1 when the attacker won, else 0.</summary>
    public int result { get; set; }
}
