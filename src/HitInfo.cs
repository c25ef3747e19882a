using UnityEngine;

/// <summary>
/// Where a projectile struck, and the push it gave.
/// </summary>
public class HitInfo
{
    public Vector3 Point;
    public Vector3 Impulse;
}
