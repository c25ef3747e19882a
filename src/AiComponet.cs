using UnityEngine;

/// <summary>
/// An AI agent's data, and its trigger: shots go to the weapon controller on the same object.
/// </summary>
public class AiComponet : MonoBehaviour
{
    public AISetting AISetting { get; set; }

    public void StartForceFire(Vector3 destination)
    {
        var weaponController = GetComponent<WeaponController>();
        if (weaponController)
        {
            weaponController.StartForceFire(destination);
        }
    }

    public void StopForceFire()
    {
        var weaponController = GetComponent<WeaponController>();
        if (weaponController)
        {
            weaponController.StopForceFire();
        }
    }
}
