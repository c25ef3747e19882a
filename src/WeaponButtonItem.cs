using UnityEngine;

/// <summary>
/// A button of the weapon bar (drone, RPG, ...).
/// </summary>
public class WeaponButtonItem : MonoBehaviour
{
    public void OnItemClick()
    {
        throw new System.NotImplementedException();
    }
}
