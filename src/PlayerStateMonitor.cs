using System;
using UnityEngine;

/// <summary>
/// Watches the player's stance and raises OnPlayerStateChanged with the previous stance when it
/// changes.
/// </summary>
public class PlayerStateMonitor : MonoBehaviour
{
    public static event Action<PlayerState> OnPlayerStateChanged;

    PlayerState _state;

    void Start()
    {
        _state = PlayerController.PlayerState;
    }

    void Update()
    {
        if (PlayerController.PlayerState != _state)
        {
            var previous = _state;
            _state = PlayerController.PlayerState;
            if (OnPlayerStateChanged != null)
            {
                OnPlayerStateChanged(previous);
            }
        }
    }
}
