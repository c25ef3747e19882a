using System;
using UnityEngine;

/// <summary>
/// A level scene's layout: its wave settings id and its control points, enemy points by name and
/// ally points by index. It must wake before the wave manager.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }

    public string WaveID;

    public GameObject[] EnemyControlPoints = new GameObject[0];

    public GameObject[] AlliesControlPoints = new GameObject[0];

    protected virtual void Awake()
    {
        Instance = this;
    }

    public GameObject GetEnemyControlPoint(string id)
    {
        return Array.Find(EnemyControlPoints, point => point.name == id);
    }

    /// <summary>
    /// The ally control point of the index; null when there is none.
    /// </summary>
    public GameObject GetAlliesControlPoint(int index)
    {
        return index >= 0 && index < AlliesControlPoints.Length ? AlliesControlPoints[index] : null;
    }

    public void PlayerEndlessMove(int waves)
    {
        throw new NotImplementedException();
    }
}
