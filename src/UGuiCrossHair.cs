using UnityEngine;

/// <summary>
/// The crosshair: each frame it keeps the valid enemy nearest to the view's centre, and tells
/// whether it rests on an enemy.
/// </summary>
public class UGuiCrossHair : TrackEnemy
{
    public static AgentEnemy ClosestTarget { get; private set; }

    void Update()
    {
        ClosestTarget = TrackClosest();
    }

    /// <summary>
    /// True when the view's centre line passes through a hit zone of a valid enemy.
    /// </summary>
    public bool IsAimEnemy()
    {
        foreach (var zone in HitDetection.Zones)
        {
            var hitZone = zone as HitZone;
            var enemy = hitZone == null ? null : hitZone.Owner as AgentEnemy;
            if (enemy == null || !hitZone.gameObject.activeInHierarchy || !IsValidEnemy(enemy))
            {
                continue;
            }
            var offset = hitZone.transform.position - fpsCamera.position;
            float along = Vector3.Dot(offset, fpsCamera.forward);
            if (along > 0f && (offset - fpsCamera.forward * along).magnitude <= hitZone.Radius)
            {
                return true;
            }
        }
        return false;
    }
}
