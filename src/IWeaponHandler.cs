using UnityEngine;

/// <summary>
/// What a weapon controller fires through.
/// </summary>
public interface IWeaponHandler
{
    void StartForceFire(Vector3 dest);

    void StopForceFire();
}
