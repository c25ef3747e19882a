using UnityEngine;

/// <summary>
/// A weapon model's effects: the muzzle flare.
/// </summary>
public class WeaponEffectBase : MonoBehaviour
{
    public GameObject Flare;

    public void ShowFlare(bool show)
    {
        if (Flare)
        {
            Flare.SetActive(show);
        }
    }
}
