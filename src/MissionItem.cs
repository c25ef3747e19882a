using UnityEngine;

/// <summary>
/// A row of the missions page.
/// </summary>
public class MissionItem : MonoBehaviour
{
    /// <summary>Shown when the mission is finished and its reward not yet received.</summary>
    public GameObject ReceiveButton;

    public void OnReceiveClick()
    {
        throw new System.NotImplementedException();
    }
}
