using UnityEngine;

/// <summary>
/// The player's controls: the fire button, the sniper scope and the stance, over the player's
/// character and its weapons. A shot fired while auto tracking runs costs no round.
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

    /// <summary>
    /// The field of view through the sniper scope.
    /// </summary>
    public float SightFieldOfView = 20f;

    bool _isFiring;

    bool _isSighting;

    float _fieldOfView;

    void Awake()
    {
        Instance = this;
        PlayerState = PlayerState.StandUp;
    }

    void Update()
    {
        if (_isFiring && !GameManager.IsGameOver)
        {
            int ammo = WeaponsCtrl.ActiveWeapon.Ammo;
            WeaponsCtrl.ActiveWeapon.Fire();
            if (WeaponsCtrl.ActiveWeapon.Ammo < ammo && AutoTrackingEnemy.Instance)
            {
                AutoTrackingEnemy.Instance.OnFire();
            }
        }
    }

    /// <summary>
    /// The fire button is held: the active weapon fires as fast as it can.
    /// </summary>
    public void OnFireButtonClickBegin()
    {
        _isFiring = true;
    }

    public void OnFireButtonClickEnd()
    {
        _isFiring = false;
        WeaponsCtrl.StopForceFire();
    }

    /// <summary>
    /// Toggles the sniper scope, which narrows the camera's view.
    /// </summary>
    public void Sight()
    {
        var view = Camera.main;
        if (!_isSighting)
        {
            _fieldOfView = view.fieldOfView;
        }
        _isSighting = !_isSighting;
        view.fieldOfView = _isSighting ? SightFieldOfView : _fieldOfView;
    }
}
