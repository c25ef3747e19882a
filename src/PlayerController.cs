using UnityEngine;

/// <summary>
/// The player's controls: the fire button, the sniper scope and the stance, over the player's
/// character and its weapons.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance { get; private set; }

    public static PlayerState PlayerState { get; set; }

    public static AgentPlayer Player
    {
        get { return AgentPlayer.Player; }
    }

    public static PlayerWeaponsController WeaponsCtrl
    {
        get { return AgentPlayer.Player.PlayerWc; }
    }

    void Awake()
    {
        Instance = this;
        PlayerState = PlayerState.StandUp;
    }

    public void OnFireButtonClickBegin()
    {
        throw new System.NotImplementedException();
    }

    public void OnFireButtonClickEnd()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Toggles the sniper scope.
    /// </summary>
    public void Sight()
    {
        throw new System.NotImplementedException();
    }
}
