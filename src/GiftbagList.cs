using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The amount labels of the sale packs, filled in the order of the list given.
/// </summary>
public class GiftbagList : MonoBehaviour
{
    public UILabel[] Labels;

    public void SetValue(List<string> values)
    {
        for (int i = 0; i < Labels.Length && i < values.Count; i++)
        {
            Labels[i].text = values[i];
        }
    }
}
