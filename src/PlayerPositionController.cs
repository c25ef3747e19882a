using System;
using UnityEngine;

/// <summary>
/// Moves our side between its positions; OurAgentCount counts the agents that have arrived, and
/// the events tell when one arrives or leaves.
/// </summary>
public class PlayerPositionController : MonoBehaviour
{
    public static event Action OnAgentArrived;

    public static event Action OnAgentLeft;

    public static int OurAgentCount;
}
