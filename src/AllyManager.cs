using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's allies, and the control points that the next reinforcement moves through.
/// IsInited turns true once the allies are in place.
/// </summary>
public class AllyManager : MonoBehaviour
{
    public static AllyManager Instance { get; private set; }

    public readonly List<AgentAlly> Allies = new List<AgentAlly>();

    public readonly List<string> ReinforcementPoints = new List<string>();

    public bool IsInited { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void PrepareReinforcement(string param)
    {
        throw new System.NotImplementedException();
    }
}
