using UnityEngine;

/// <summary>
/// The buttons that turn the player.
/// </summary>
public class PlayerTurnButton : MonoBehaviour
{
    public void TurnLeft()
    {
        Messenger.Broadcast(GlobalKeys.MSG_GAME_TurnLeft);
    }
}
