using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;

/// <summary>
/// The drops of the result page; it is shown when there is one.
/// </summary>
public class DropResultController : MonoBehaviour
{
    public List<GDEDropDataData> Rewards { get; private set; }

    public void SetReward(List<GDEDropDataData> rewards)
    {
        Rewards = rewards;
        gameObject.SetActive(rewards != null && rewards.Count > 0);
    }
}
