/// <summary>
/// The result of a battle against another player's base, sent to the game server as JSON.
/// </summary>
public class JidiUploadModel
{
}
