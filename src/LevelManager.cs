using System;
using UnityEngine;

/// <summary>
/// A level scene's layout: its wave settings id, its enemy control points by name, and the
/// positions that the player moves through in order. The ally points of a position are named after
/// it and the ally's index ("A.0", "A.1"). It must wake before the wave manager.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }

    public string WaveID;

    public GameObject[] EnemyControlPoints = new GameObject[0];

    public GameObject[] AlliesControlPoints = new GameObject[0];

    public GameObject[] PlayerControlPoints = new GameObject[0];

    /// <summary>
    /// The player's current position in PlayerControlPoints.
    /// </summary>
    int _playerPointIndex;

    protected virtual void Awake()
    {
        Instance = this;
    }

    public GameObject GetEnemyControlPoint(string id)
    {
        return Array.Find(EnemyControlPoints, point => point.name == id);
    }

    /// <summary>
    /// The point of the ally of the index at the player's position; null when there is none.
    /// </summary>
    public GameObject GetAlliesControlPoint(int index)
    {
        string name = PlayerControlPoints[_playerPointIndex].name + "." + index;
        return Array.Find(AlliesControlPoints, point => point.name == name);
    }

    /// <summary>
    /// The player's next position; at the last one he stays there.
    /// </summary>
    public Transform MovePlayerForward()
    {
        _playerPointIndex = Mathf.Min(_playerPointIndex + 1, PlayerControlPoints.Length - 1);
        return PlayerControlPoints[_playerPointIndex].transform;
    }

    /// <summary>
    /// Endless mode replays the last waves: the player goes back as many positions as they move
    /// him forward.
    /// </summary>
    public void PlayerEndlessMove(int waves)
    {
        _playerPointIndex = Mathf.Max(0, _playerPointIndex - waves);
        AgentPlayer.Player.transform.position = PlayerControlPoints[_playerPointIndex].transform.position;
    }
}
